using UnityEngine;

//On a battle's CombatData: the mail (with its gift) the player gets when first clearing that battle.
public class GlobalMailSender : MonoBehaviour
{
    public string mailTitle;
    public string mailContent;
    public string itemContent;
    public int itemQuantity;

    public void send_mail()
    {
        //Saved with the battle's results
        MailBox.receive_mail(mailTitle, mailContent, itemContent, itemQuantity, false);
    }
}
