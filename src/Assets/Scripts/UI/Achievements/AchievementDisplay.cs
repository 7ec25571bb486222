using UnityEngine;
using UnityEngine.UI;
using TMPro;

// An achievement's row (daily, event or local achievement lists): texts, icons and a progress bar.
public class AchievementDisplay : MonoBehaviour
{
    // The row's progress bar: its image is filled to testVal (0 to 1).
    public class ProgressBar : MonoBehaviour
    {
        public float testVal;
        public Image fillImage;

        void Update()
        {
            fillImage.fillAmount = testVal;
        }
    }

    public AchievementData.AchieveType type;
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    public TextMeshProUGUI playersProgress;
    public TextMeshProUGUI rewardCount;
    public Image icon;
    public Image rewardIcon;
    public ProgressBar bar;
}
