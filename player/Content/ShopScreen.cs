// The shop (RMT) screen's template: its trade window (Navigation.shopWindow, hidden until the shop button asks for
// it) with resource trades (ResourceTradeSlot: cores for oil, metal or credits), each confirmed in the popup with
// the amounts shown (ResourceTradeWarning's two ResourceTypeDisplays). A back button returns to the overworld.
using UnityEngine;
using UnityEngine.UI;

public static class ShopScreen
{
    // from, amount paid, to, amount received
    static readonly object[][] trades =
    {
        new object[] { UserData.ResourceType.SUPPLY, 10, UserData.ResourceType.OIL, 500 },
        new object[] { UserData.ResourceType.SUPPLY, 10, UserData.ResourceType.METAL, 500 },
        new object[] { UserData.ResourceType.SUPPLY, 20, UserData.ResourceType.CURRENCY, 2000 },
    };

    public static GameObject build_shop_screen(SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var s = new GameObject("ShopScreen");
            Ui.button("BackButton", s, acc, "switch_to_ov_screen");
            GameObject window = Ui.obj(Navigation.shopWindow, s, false);
            GameObject warning = confirmation();
            for (int i = 0; i < trades.Length; i++)
            {
                var slot = Ui.obj("Trade" + i, window).AddComponent<ResourceTradeSlot>();
                slot.from = (UserData.ResourceType)trades[i][0];
                slot.inAmt = (int)trades[i][1];
                slot.to = (UserData.ResourceType)trades[i][2];
                slot.outAmt = (int)trades[i][3];
                slot.confirmationMessage = warning;
                Ui.tmp("Label", slot.gameObject, slot.inAmt + " " + slot.from + " > " + slot.outAmt + " " + slot.to);
                Ui.on(slot.gameObject.AddComponent<Button>(), slot, "confirm_window");
            }
            return s;
        });
    }

    // The trade's confirmation content: what is received (res1) and what is paid (res2)
    static GameObject confirmation()
    {
        var go = new GameObject("TradeConfirmation");
        var w = go.AddComponent<ResourceTradeWarning>();
        w.res1 = display("Receive", go);
        w.res2 = display("Pay", go);
        return go;
    }

    static ResourceTypeDisplay display(string name, GameObject parent)
    {
        var d = Ui.obj(name, parent).AddComponent<ResourceTypeDisplay>();
        d.resourceIcons = Ui.sprites("Resource", 5);
        d.iconDisplay = d.gameObject.AddComponent<Image>();
        d.resourceDisplay = Ui.tmp("Amount", d.gameObject);
        return d;
    }
}
