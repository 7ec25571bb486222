// The battle's HUD parts in their plainest working form (art blank): a unit's HP bar, a general's info display, the
// hand's unit card, the result screen's small card, the range markers, the heal box and the battle canvas with its
// library (CanvasBattleLibrary) of the players' info, general ability buttons and card slots, the battle timer, the
// ability cut-in (AbilityAnimation) and the pause menu. The UI camera (orthographic, 5 high) sees the canvas at z 10.
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Units;

/// <summary>
/// The child, part and timed helpers come from Units through the using static directive.
/// </summary>
public static class CombatHud
{
    // A floating text (damage, miss, buff) under its holder, hidden until shown.
    static EasyFontTextMesh float_text(GameObject parent, string name)
    {
        // The text is a child of its own holder, named name plus Holder, so a component on the
        // holder can act on the text from outside; hp_bar puts its damage poppers there. The fader
        // sits on the text itself.
        var text = part<EasyFontTextMesh>(child(parent, name + "Holder"), name);
        text.gameObject.AddComponent<EasyFontTextAlphaFader>();
        text.gameObject.SetActive(false);
        return text;
    }
    /// <summary>
    /// Names run as name plus index: Damage with count 3 gives Damage0 to Damage2, with holders
    /// Damage0Holder to Damage2Holder.
    /// </summary>
    static EasyFontTextMesh[] float_texts(GameObject parent, string name, int count)
    {
        var t = new EasyFontTextMesh[count];
        for (int i = 0; i < count; i++) t[i] = float_text(parent, name + i);
        return t;
    }

    public static GameObject hp_bar()
    {
        // The root and the energy frame each get a SpriteRenderer. HPFill, EnergyFill and BuffFill
        // are bare children, and BuffFill starts inactive.
        var go = new GameObject("HPBar");
        go.AddComponent<SpriteRenderer>();
        var hp = go.AddComponent<HPBar>();
        child(go, "HPFill");
        var energy = child(go, "EnergyFrame");
        energy.AddComponent<SpriteRenderer>();
        child(energy, "EnergyFill");
        child(energy, "BuffFill").SetActive(false);
        hp.tankTypeDisplay = part<SpriteRenderer>(go, "TankType");
        hp.tankTypeIcons = Ui.sprites("type", 5);
        hp.levelNameDisplay = part<TextMeshPro>(go, "Label");
        hp.detailedData = child(go, "Details");
        // Three damage texts and three buff texts. Each damage popper is added to the parent of
        // its text, the holder made by float_text, so damagePoppers[i] pairs with damageText[i].
        hp.damageText = float_texts(go, "Damage", 3);
        hp.damagePoppers = new ObjectScalePopper[3];
        for (int i = 0; i < 3; i++) hp.damagePoppers[i] = hp.damageText[i].transform.parent.gameObject.AddComponent<ObjectScalePopper>();
        hp.buffText = float_texts(go, "Buff", 3);
        hp.iconHolder = child(go, "Icons").transform;
        // The buff icon template is a bare object with one SpriteRenderer; icons are placed under
        // Icons with iconOffset 1.
        hp.buffDisplayIconPrefab = new GameObject("BuffIcon");
        hp.buffDisplayIconPrefab.AddComponent<SpriteRenderer>();
        hp.iconOffset = 1;
        // The chained assignment sets both the miss and the damage top colors to white.
        hp.missColor.topColor = hp.damageColor.topColor = Color.white;
        return go;
    }

    public static GameObject general_info()
    {
        var go = new GameObject("GeneralInfo");
        var info = go.AddComponent<GeneralCombatInfo>();
        info.hpDisplay = Ui.bar("HP", go);
        // The name uses the legacy TextMesh, unlike the TextMeshPro label on the HP bar.
        info.nameLevelDisplay = part<TextMesh>(go, "Name");
        info.damageText = float_texts(go, "Damage", 3);
        info.buffText = float_texts(go, "Buff", 3);
        return go;
    }

    // The hand's card: CombatTankCard shows the unit, DragHandler drops it on the field.
    public static GameObject tank_card()
    {
        // The card is on the UI layer with a 1.5 by 2 BoxCollider2D as its hit area.
        var go = new GameObject("TankCard") { layer = LayerMask.NameToLayer("UI") };
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2);
        var card = go.AddComponent<CombatTankCard>();
        card.cardBGDisplay = go.AddComponent<Image>();
        card.portraitDisplay = part<Image>(go, "Portrait");
        card.tankTypeDisplay = part<Image>(go, "Type");
        card.tankPtDisplay = part<Image>(go, "CostIcon");
        card.tankPtTextDisplay = part<TextMeshProUGUI>(go, "Cost");
        card.levelDisplay = part<TextMeshProUGUI>(go, "Level");
        card.rarityDisplay = part<Image>(go, "Rarity");
        card.tankTypeFrame = part<Image>(go, "Frame");
        // Opaque mid-gray, used as grayColorMod.
        card.grayColorMod = new Color(0.5f, 0.5f, 0.5f, 1);
        // Four five-entry sprite sets for background, type icon, rating and frame.
        card.generalData = new CombatTankCard.TankCombatGeneralCardData { cardBG = Ui.sprites("cardbg", 5), typeIcon = Ui.sprites("type", 5), rating = Ui.sprites("rating", 5), frameBorder = Ui.sprites("frame", 5) };
        var drag = go.AddComponent<DragHandler>();
        drag.cooldownImage = part<Image>(go, "Cooldown");
        drag.popAnimator = go.AddComponent<ObjectScalePopper>();
        drag.scaleModifier = go.AddComponent<TargetScaleModifier>();
        drag.costOverflowDisplay = part<TextMeshProUGUI>(go, "CostOverflow");
        drag.unitSpawnPtTracker = child(go, "SpawnTracker");
        // The spawn particle flies toward the SpawnTracker child, starting at speed 10 with
        // acceleration 50. It starts inactive and is reached through drag.spawnParticle.
        var particle = part<CardSpawnParticleBehavior>(go, "SpawnParticle");
        particle.targetPosition = drag.unitSpawnPtTracker.transform;
        particle.initialMoveSpeed = 10;
        particle.acceleration = 50;
        particle.gameObject.SetActive(false);
        drag.spawnParticle = particle.gameObject;
        go.AddComponent<UIUnitIconAnimation>();
        // The drop effect is built with timed and a time of 0.5.
        go.AddComponent<ParticleEffectInstantiator>().particleEffect = timed("CardDropEffect", 0.5f);
        return go;
    }

    // The grids' small card (Cards) with the experience bar the result screen fills
    public static GameObject small_card()
    {
        // Reuses the grid card from Cards with no parent, then adds the LevelUp child and the
        // experience bar effect inside it.
        var card = Cards.small_card("SmallCard", null);
        card.levelUpObj = child(card.gameObject, "LevelUp");
        card.levelUpEffect = level_up_effect(card.levelUpObj);
        return card.gameObject;
    }

    public static SmallCardLevelUpEffect level_up_effect(GameObject parent)
    {
        var effect = part<SmallCardLevelUpEffect>(parent, "ExpBar");
        effect.progressBar = Ui.bar("Progress", effect.gameObject);
        // The progress bar, the LevelUpText child and the ExpGain text all sit under the ExpBar
        // object, and barChangeRate is set to 2.
        effect.barChangeRate = 2;
        effect.levelUpText = child(effect.gameObject, "LevelUpText");
        effect.expGainDisplay = part<TextMeshProUGUI>(effect.gameObject, "ExpGain");
        return effect;
    }

    public static GameObject range_indicator(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<TextureAlphaModifier>();
        return go;
    }

    // A box on the field: a tap heals the player's units by healAmount %.
    public static void heal_box(GameObject map, Vector3 pos)
    {
        // The box is a child of the map at pos, with a 2 by 2 by 2 BoxCollider that receives the
        // tap.
        var box = part<HealBox>(map, "HealBox");
        box.transform.localPosition = pos;
        box.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        box.healAmount = 30;
        box.healEffect = timed("HealEffect", 1);
    }

    // A circle on the ground (SelectTargetTrigger: the unit's range while a target is chosen, the chosen target)
    public static GameObject circle(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static CanvasBattleLibrary.PlayerCanvasInfo player_info(GameObject canvas, string name, bool player)
    {
        var root = child(canvas, name);
        var status = part<GeneralStatusWindow>(root, "GeneralStatus");
        status.hpBar = Ui.bar("HP", status.gameObject);
        var flash = part<Image>(status.gameObject, "DamageFlash");
        // The damage flash is red with alpha 0, so it is invisible until its alpha changes. It
        // carries two ImageAlphaModifiers: the fade-out goes from 1 to 0, and the fade-in keeps
        // its default values.
        flash.color = new Color(1, 0, 0, 0);
        status.fadeInEffect = flash.gameObject.AddComponent<ImageAlphaModifier>();
        status.fadeOutEffect = flash.gameObject.AddComponent<ImageAlphaModifier>();
        status.fadeOutEffect.initialAlpha = 1;
        status.fadeOutEffect.targetAlpha = 0;
        var info = part<PlayerInfoDisplay>(root, "PlayerInfo");
        // The info display starts disabled; detailedText is true only for the player's side.
        info.enabled = false;
        info.detailedText = player;
        info.resourceDisplay = part<TextMeshProUGUI>(info.gameObject, "Resource");
        info.resourceBarDisplay = Ui.bar("ResourceBar", info.gameObject);
        info.deckSizeDisplay = part<TextMeshProUGUI>(info.gameObject, "DeckSize");
        info.generalNameDisplay = part<TextMeshProUGUI>(info.gameObject, "GeneralName");
        info.barTransform = Ui.bar("DeckBar", info.gameObject);
        info.popper = info.gameObject.AddComponent<ObjectScalePopper>();
        info.rpGear = child(info.gameObject, "Gear");
        // The portrait is a direct child of the side's root, next to the status and info parts.
        return new CanvasBattleLibrary.PlayerCanvasInfo { generalStatus = status, generalImage = part<Image>(root, "Portrait"), playerInfo = info };
    }
    static GeneralAbilityUse ability_button(GameObject canvas, int slot)
    {
        var button = part<GeneralAbilityUse>(canvas, "Ability" + slot);
        // Both buttons sit at x 7.5 and z 10, 1.5 apart: slot 0 at y 3.5 and slot 1 at y 2.
        button.transform.localPosition = new Vector3(7.5f, 3.5f - 1.5f * slot, 10);
        button.gameObject.layer = LayerMask.NameToLayer("UI");
        button.gameObject.AddComponent<BoxCollider2D>();
        button.abilitySlot = slot;
        button.abilityIcon = button.gameObject.AddComponent<Image>();
        button.cooldownImage = part<Image>(button.gameObject, "Cooldown");
        return button;
    }

    // The battle canvas (CombatInitializer.canvasObjLibrary) with the hand's card slots.
    public static CanvasBattleLibrary battle_canvas(GameObject screen)
    {
        var canvas = child(screen, "BattleCanvas");
        var lib = canvas.AddComponent<CanvasBattleLibrary>();
        lib.p1Info = player_info(canvas, "PlayerInfo", true);
        // The enemy's info goes into p3Info; p2Info is not set here.
        lib.p3Info = player_info(canvas, "EnemyInfo", false);
        lib.abilitySlot0 = ability_button(canvas, 0);
        lib.abilitySlot1 = ability_button(canvas, 1);
        // The hand sits at (0, -2, 10). CardSpawn is 12 units left of it, so a card starts at
        // screen x -12.
        var hand = child(canvas, "Hand", new Vector3(0, -2, 10));
        lib.cardSpawnPos = child(hand, "CardSpawn", new Vector3(-12, 0, 0));
        var icons = hand.AddComponent<UIUnitIconController>();
        icons.iconAnimation = new UIUnitIconController.UIUnitIconTracker[7];
        // Seven slots at x = 2.2 * i - 6 relative to the hand: Slot0 at -6, Slot3 at 0.6, Slot6 at
        // 7.2.
        for (int i = 0; i < 7; i++) icons.iconAnimation[i].objectHolder = child(hand, "Slot" + i, new Vector3(2.2f * i - 6, 0, 0));
        // The timer text is a child of the canvas and carries CombatTimerDisplay.
        part<TextMeshProUGUI>(canvas, "BattleTimer").gameObject.AddComponent<CombatTimerDisplay>();
        cut_in(canvas);
        pause_menu(canvas);
        return lib;
    }

    // The cut-in over the battle when the player's unit uses its ability: portrait and name slide across in three stages.
    static void cut_in(GameObject canvas)
    {
        var go = child(canvas, "AbilityCutIn", new Vector3(0, 1, 10));
        var a = go.AddComponent<AbilityAnimation>();
        a.backGround = part<Image>(go, "Background");
        a.spriteMover = child(go, "Portrait");
        a.characterPortrait = a.spriteMover.AddComponent<Image>();
        a.descriptionMover = child(go, "Description");
        a.abilityText = part<Text>(a.descriptionMover, "AbilityName");
        a.unitNameText = part<Text>(a.descriptionMover, "UnitName");
        a.unitParticle = child(go, "PortraitParticle");
        a.unitParticle.AddComponent<ParticleSystemRenderer>();
        a.specialParticleAnimation = child(go, "SpecialParticle");
        // Four waypoints, Stage1 to Stage4, at x -12, -1, 1 and 12. The three velocity and
        // duration pairs belong to the moves between them, and the durations add up to 0.3 + 0.8 +
        // 0.3 = 1.4.
        float[] x = { -12, -1, 1, 12 };
        var stages = new Transform[4];
        for (int i = 0; i < 4; i++) stages[i] = child(go, "Stage" + (i + 1), new Vector3(x[i], 0, 0)).transform;
        a.stage1Pos = stages[0]; a.stage2Pos = stages[1]; a.stage3Pos = stages[2]; a.stage4Pos = stages[3];
        a.initStage1Vel = 40; a.stage1TimeDuration = 0.3f;
        a.initStage2Vel = 2; a.stage2TimeDuration = 0.8f;
        a.initStage3Vel = 5; a.stage3TimeDuration = 0.3f;
        // The background, portrait, description and both particle objects all start inactive.
        foreach (var g in new[] { a.backGround.gameObject, a.spriteMover, a.descriptionMover, a.unitParticle, a.specialParticleAnimation }) g.SetActive(false);
    }

    // The pause button and its menu (resume, exit: the battle ends as a defeat)
    static void pause_menu(GameObject canvas)
    {
        var pause = part<PauseButton>(canvas, "PauseButton");
        pause.pauseMenu = child(canvas, "PauseMenu");
        var panel = child(pause.pauseMenu, "Panel");
        part<ResumeButton>(panel, "Resume");
        // Nothing is wired to Exit here; the object only carries a Button.
        part<Button>(panel, "Exit");        // the battle's exit (ExitCombatFunction, CombatScreen)
        // The menu starts inactive; the PauseButton holds it as pauseMenu.
        pause.pauseMenu.SetActive(false);
    }
}
