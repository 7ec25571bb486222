// The overworld's social windows: the mailbox (MailBox: gifts and messages tabs, a row per mail, collect one or all;
// the menu's mail button opens it and shows a badge while mail waits, MailBoxIconDisplay), the friend screen (the
// navigator's template: FriendWindow's list, requests and search, the delete popup) and the PvE leaderboard "Portal
// of Chaos" (PVELB_UIController with its ranks, PVELB_RankDisplay), opened from its portal on the map; its ladder
// battle (CombatData "INFINITE_LADDER" on the combat map) goes through the battle preparation window.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

/// <summary>
/// Builds the overworld's mailbox and Portal of Chaos leaderboard windows under the canvas, and
/// makes a fresh friend screen template on each call to friend_screen. build sets up the mailbox
/// first, then the leaderboard, and keeps them in the static fields. Both windows start inactive
/// and are opened by buttons built elsewhere: the menu's mail button and a portal button on the
/// map. Every click is bound by naming a method as a string, so the compiler does not check these
/// names against the target's methods.
/// </summary>
public static class OverworldSocial
{
    /// <summary>
    /// Filled by build and null until it has run; a second build replaces them without removing the
    /// earlier windows.
    /// </summary>
    public static MailBox mailBox;
    public static PVELB_UIController leaderboard;

    public static void build(Transform overworld, Transform canvas, SceneObjectSwapperAccScript acc)
    {
        build_mailbox(canvas);
        build_leaderboard(overworld, canvas, acc);
    }

    static void build_mailbox(Transform canvas)
    {
        // The window starts inactive under the canvas, so it stays hidden until the menu's mail
        // button switches it on.
        mailBox = child("MailBox", canvas, false).AddComponent<MailBox>();
        Transform t = mailBox.transform;
        mailBox.mailBoxWindowHolder = child("Mails", t);
        mailBox.giftInstruction = child("GiftInstruction", t);
        // Only the message instruction starts inactive; the gift instruction is left showing.
        mailBox.messageInstruction = child("MessageInstruction", t, false);
        // The two badges are stored as GameObjects, so they can be switched on and off; image
        // gives each one a blank sprite named after it.
        mailBox.giftIcon = image("GiftBadge", t).gameObject;
        mailBox.messageIcon = image("MessageBadge", t).gameObject;
        // The row is a template made through Engine.BuildAsset, not placed under the window.
        mailBox.mailBoxGiftSlotObj = Engine.BuildAsset(() =>
        {
            var slot = new GameObject("MailSlot").AddComponent<MailBoxGiftSlotObj>();
            Transform s = slot.transform;
            slot.titleText = label("Title", s);
            slot.msgText = label("Message", s);
            slot.expDateText = label("Expires", s);
            slot.itemAmount = label("Amount", s);
            slot.itemIconDis = image("ItemIcon", s);
            // One blank sprite for each reward kind (oil, metal, currency, cores and blueprints)
            // is stored on the row beside its itemIconDis image.
            slot.oilSpriteRef = Sprite.CreateBlank("icon_oil");
            slot.metalSpriteRef = Sprite.CreateBlank("icon_metal");
            slot.currencySpriteRef = Sprite.CreateBlank("icon_currency");
            slot.coreSpriteRef = Sprite.CreateBlank("icon_cores");
            slot.blueSpriteRef = Sprite.CreateBlank("icon_blueprint");
            // The click target is the row itself, so a Unity copy of this template points its
            // button at the copy's own row.
            button("CollectButton", s, slot, "collect_mail_item", true);
            return slot.gameObject;
        });
        button("CollectAllButton", t, mailBox, "get_all_mail_box");
        button("TabButton", t, mailBox, "toggle_ui");
        // Closing only deactivates the window's GameObject and keeps the window, so the menu's
        // button can show it again.
        button("CloseButton", t, mailBox.gameObject, "SetActive", false);

        // Navigation.menu and its mailButton must already exist when this runs.
        var mail = Navigation.menu.mailButton;
        var open = mail.GetComponent<Button>();
        // Both calls are added to the one open button with activation first, so the window is
        // active by the time initialize_mailbox is called.
        Ui.on(open, mailBox.gameObject, "SetActive", true);
        Ui.on(open, mailBox, "initialize_mailbox");
        // The badge is a child of the menu's mail button, so it shows on the menu even while the
        // mailbox window is hidden.
        mail.AddComponent<MailBoxIconDisplay>().iconDisplay = image("Badge", mail.transform).gameObject;
    }

    // The friend screen's template: the list and requests come from the server when it opens (FriendWindow.Start)
    public static GameObject friend_screen(SceneObjectSwapperAccScript acc)
    {
        // Of the sub-windows, only the search panel starts active; the friend list, the pending
        // requests and the delete popup are built inactive.
        return Engine.BuildAsset(() =>
        {
            var friends = new GameObject("FriendScreen").AddComponent<FriendWindow>();
            Transform t = friends.transform;
            button("BackButton", t, acc, "switch_to_ov_screen");

            friends.friendListWindow = child("FriendList", t, false).AddComponent<FriendListWindow>();
            // The friend list and the pending window each get a back reference to the FriendWindow
            // that owns them.
            friends.friendListWindow.friendWindow = friends;
            friends.friendListWindow.displayHolder = child("Friends", friends.friendListWindow.transform);
            // Friend rows reuse the row template from OverworldBattle.friend_row rather than one
            // built here.
            friends.friendListWindow.friendDisplayPrefab = OverworldBattle.friend_row(false);
            friends.friendListWindow.friendCount = label("FriendCount", friends.friendListWindow.transform);

            var pending = friends.pendingReqWindow = child("PendingRequests", t, false).AddComponent<PendingRequestWindow>();
            pending.friendWindow = friends;
            pending.displayHolder = child("Requests", pending.transform);
            pending.pendingReqWinPrefab = Engine.BuildAsset(() =>
            {
                // Each request row binds its confirm and reject buttons to its own
                // PendingRequestDisplay, so a row acts on its own data.
                var row = new GameObject("RequestRow").AddComponent<PendingRequestDisplay>();
                row.userName = label("UserName", row.transform);
                row.tankLevel = label("TankLevel", row.transform);
                row.tankPortrait = image("TankPortrait", row.transform);
                button("ConfirmButton", row.transform, row, "confirm_request");
                button("RejectButton", row.transform, row, "reject_request");
                return row.gameObject;
            });

            friends.friendSearchWindow = child("Search", t).AddComponent<FriendSearchWindow>();
            friends.friendSearchWindow.searchInput = part<InputField>("NameInput", friends.friendSearchWindow.transform);
            // An InputField needs a Text to draw what is typed, so a legacy Text child is made and
            // set as its textComponent.
            friends.friendSearchWindow.searchInput.textComponent = part<Text>("Text", friends.friendSearchWindow.searchInput.transform);
            button("SendButton", friends.friendSearchWindow.transform, friends.friendSearchWindow, "send_friend_request");

            friends.friendDeletePopup = child("DeletePopup", t, false);
            button("ConfirmButton", friends.friendDeletePopup.transform, friends, "confirm_friend_delete");
            // Cancel only hides the popup, while confirm calls confirm_friend_delete on the
            // FriendWindow.
            button("CancelButton", friends.friendDeletePopup.transform, friends.friendDeletePopup, "SetActive", false);

            button("FriendsTab", t, friends, "initialize_friend_data");
            // The requests tab first activates the pending window and then calls
            // initialize_request_window on it; both listeners are on the same button, in that
            // order.
            var requests = button("RequestsTab", t, pending.gameObject, "SetActive", true);
            Ui.on(requests, pending, "initialize_request_window");
            return friends.gameObject;
        });
    }

    static void build_leaderboard(Transform overworld, Transform canvas, SceneObjectSwapperAccScript acc)
    {
        leaderboard = child("PortalOfChaos", canvas, false).AddComponent<PVELB_UIController>();
        Transform t = leaderboard.transform;
        // The portal's button goes under the overworld's Map child. If there is none,
        // Transform.Find returns null and the button ends up at the scene root.
        button("PortalOfChaos", overworld.Find("Map"), leaderboard.gameObject, "SetActive", true);
        leaderboard.sceneObjAcc = acc;
        // OverworldBattle.prep must be set before this runs, because its notEnoughOilWindow is
        // read two lines below.
        leaderboard.combatPrepWindow = OverworldBattle.prep;
        // The ladder battle is the only CombatData in the list, and the deck list starts empty.
        leaderboard.combatData = new System.Collections.Generic.List<CombatData> { ladder_battle() };
        leaderboard.deckDataList = new System.Collections.Generic.List<DeckData>();
        leaderboard.notEnoughOilWindow = OverworldBattle.prep.notEnoughOilWindow;
        var info = child("PlayerInfo", t);
        var boss = child("Boss", t);
        // Each panel gets OverworldParts.slider's 0.2 second slide: player info first, boss
        // second.
        leaderboard.windowAnimation = new[] { slider(info), slider(boss) };
        // The fade sits on a child of its own with a 0.3 second fade time.
        leaderboard.fadeInAnimation = fader(child("Fade", t), 0.3f);
        leaderboard.levelDisplay = label("Level", info.transform);
        leaderboard.scoreDisplay = label("Score", info.transform);
        leaderboard.rankDisplay = label("Rank", info.transform);
        leaderboard.percentileDisplay = label("Percentile", info.transform);
        leaderboard.remainingTimeDisplay = label("RemainingTime", info.transform);
        leaderboard.enemyBossLevel = label("BossLevel", boss.transform);
        leaderboard.oilReqDisplay = label("OilCost", boss.transform);
        leaderboard.collectRewardBtn = button("CollectRewardButton", t, leaderboard, "initialize_collect_rewards");
        leaderboard.resetButton = button("ResetButton", t, leaderboard, "initialize_reset");
        button("StartBattleButton", t, leaderboard, "start_battle");
        button("CloseButton", t, leaderboard, "close_screen");
        // The text label inside the switch button is what the controller gets as buttonText.
        leaderboard.buttonText = label("Text", button("SwitchButton", t, leaderboard, "switch_window_display").transform);
        leaderboard.rewardWindow = child("RewardWindow", t, false);

        // The rank window starts active, while the reward window above it starts hidden.
        var ranks = child("RankWindow", t).AddComponent<PVELB_RankDisplay>();
        leaderboard.rankWindow = ranks.gameObject;
        ranks.slotHolder = child("Ranks", ranks.transform);
        ranks.pageDisplay = label("Page", ranks.transform);
        ranks.flipLeftButton = button("PreviousPage", ranks.transform, ranks, "page_flip_left").gameObject;
        ranks.flipRightButton = button("NextPage", ranks.transform, ranks, "page_flip_right").gameObject;
        // Rank slots show the user name with a legacy Text and the rank and score with TextMeshPro
        // labels, plus a small card from OverworldBattle.small_card.
        ranks.rankSlotPrefab = Engine.BuildAsset(() =>
        {
            var slot = new GameObject("RankSlot").AddComponent<PVELB_RankSlot>();
            slot.userNameDisplay = part<Text>("UserName", slot.transform);
            slot.rankDisplay = label("Rank", slot.transform);
            slot.scoreDisplay = label("Score", slot.transform);
            slot.charDisplay = OverworldBattle.small_card(slot.transform);
            return slot.gameObject;
        });
    }

    // The ladder's battle: the combat map against a deck CombatInitializer refills from the player's own
    static CombatData ladder_battle()
    {
        // Each call makes a new CombatData template. Its map object, package and enemy deck name
        // come from CombatMaps, while chapter, experience and credit gains are fixed here.
        return Engine.BuildAsset(() =>
        {
            var c = new GameObject("PortalOfChaos").AddComponent<CombatData>();
            c.mapName = "INFINITE_LADDER";
            c.chapterNum = 1;
            c.expGain = 50;
            c.creditGain = 100;
            c.mapSprite = Sprite.CreateBlank("PortalOfChaos");
            c.mapObjectName = CombatMaps.mapName;
            c.mapPackageName = CombatMaps.mapPackage;
            c.currentBattleEventID = c.postBattleEventID = "";
            c.playerDeckName = "PlayerDeck";
            c.enemyDeckName = CombatMaps.ladderDeckName;
            return c;
        });
    }
}
