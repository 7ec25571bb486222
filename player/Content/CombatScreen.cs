// The combat screen, the template UIScreenSwapper makes fresh on each visit (initialize_combat_scene_swap): its
// CombatInitializer (Start loads the battle CombatInitializer.curData names) with its libraries, the battle camera
// (tagged MainCamera, the ability indicators' camera under it) and UI camera, the battle canvas, the intro
// (CombatStartAnimationSequence), the result screen leading back to the overworld, the combat tutorial, the music
// and the AI's drop meteor. The dictionaries are the game core's (the object holding UnitDictionary, GeneralDictionary
// and ItemDictionary).
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Units;

public static class CombatScreen
{
    /// <summary>
    /// Every sound is an AudioSource on its own child with a blank clip of the given length in
    /// seconds. loop defaults to off, and only the music passes true.
    /// </summary>
    static AudioSource sound(GameObject parent, string name, float length, bool loop = false)
    {
        var s = part<AudioSource>(parent, name);
        s.clip = AudioClip.CreateBlank(name, length);
        s.loop = loop;
        return s;
    }
    /// <summary>
    /// Position and Euler rotation are local, so a camera made under another camera moves with it.
    /// </summary>
    static Camera camera(GameObject parent, string name, Vector3 pos, Vector3 euler)
    {
        var cam = part<Camera>(parent, name);
        cam.transform.localPosition = pos;
        cam.transform.localRotation = Quaternion.Euler(euler);
        return cam;
    }

    /// <summary>
    /// The sequence starts disabled. tutorial must already exist when this runs, because the
    /// sequence keeps a reference to it.
    /// </summary>
    static CombatStartAnimationSequence intro(GameObject screen, GeneralDictionary generals, Combat1Tutorial tutorial)
    {
        var go = child(screen, "CombatIntro");
        var seq = go.AddComponent<CombatStartAnimationSequence>();
        seq.enabled = false;
        seq.generalDictionary = generals;
        seq.combat1Tutorial = tutorial;
        var background = go.AddComponent<Image>();
        // The background fades from alpha 1 to 0.
        seq.backgroundFadeOut = go.AddComponent<ImageAlphaModifier>();
        seq.backgroundFadeOut.initialAlpha = 1; seq.backgroundFadeOut.targetAlpha = 0;
        seq.topBorderTransform = part<AdvTransformModifier>(go, "TopBorder");
        seq.bottomBorderTransform = part<AdvTransformModifier>(go, "BottomBorder");
        // Each border carries two AdvTransformModifier components on one object: the one from part
        // for sliding in, and a second for zooming out.
        seq.topBorderZoomOut = seq.topBorderTransform.gameObject.AddComponent<AdvTransformModifier>();
        seq.bottomBorderZoomOut = seq.bottomBorderTransform.gameObject.AddComponent<AdvTransformModifier>();
        seq.playerPortrait = part<Image>(go, "PlayerGeneral");
        // Each portrait likewise gets two modifiers, one for sliding in and one for zooming out.
        seq.playerGeneralTransform = seq.playerPortrait.gameObject.AddComponent<AdvTransformModifier>();
        seq.playerCharacterZoomOut = seq.playerPortrait.gameObject.AddComponent<AdvTransformModifier>();
        seq.enemyPortrait = part<Image>(go, "EnemyGeneral");
        seq.enemyGeneralTransform = seq.enemyPortrait.gameObject.AddComponent<AdvTransformModifier>();
        seq.enemyCharacterZoomout = seq.enemyPortrait.gameObject.AddComponent<AdvTransformModifier>();
        // Logo, VS and the prompt each get a scale and alpha pair for appearing and a second pair
        // for leaving. Only the leaving pairs get values below.
        var logo = part<Image>(go, "Logo").gameObject;
        seq.logoScaleMod = logo.AddComponent<TargetScaleModifier>();
        seq.logoAlphaMod = logo.AddComponent<ImageAlphaModifier>();
        seq.logoZoomOut = logo.AddComponent<TargetScaleModifier>();
        seq.logoFadeOut = logo.AddComponent<ImageAlphaModifier>();
        var vs = part<Image>(go, "VS").gameObject;
        seq.vsScaleMod = vs.AddComponent<TargetScaleModifier>();
        seq.vsAlphaMod = vs.AddComponent<ImageAlphaModifier>();
        seq.vsZoomOut = vs.AddComponent<TargetScaleModifier>();
        seq.vsFadeOut = vs.AddComponent<ImageAlphaModifier>();
        seq.vsParticleEffect = child(vs, "VSParticle");
        // The VS particles start hidden.
        seq.vsParticleEffect.SetActive(false);
        var prompt = part<TextMeshProUGUI>(go, "TapToStart");
        prompt.text = "Tap to start";
        seq.battleScaleMod = prompt.gameObject.AddComponent<TargetScaleModifier>();
        seq.battleAlphaMod = prompt.gameObject.AddComponent<TextAlphaModifier>();
        seq.battleStartZoomOut = prompt.gameObject.AddComponent<TargetScaleModifier>();
        seq.battleStartFadeOut = prompt.gameObject.AddComponent<TextAlphaModifier>();
        // The leaving fades go from alpha 1 to 0 and the zoom-outs from scale 1 to 2. The prompt's
        // fade gets its own line because it is a TextAlphaModifier, while this array holds
        // ImageAlphaModifiers.
        foreach (var fade in new[] { seq.logoFadeOut, seq.vsFadeOut }) { fade.initialAlpha = 1; fade.targetAlpha = 0; }
        seq.battleStartFadeOut.initialAlpha = 1; seq.battleStartFadeOut.targetAlpha = 0;
        foreach (var zoom in new[] { seq.logoZoomOut, seq.vsZoomOut, seq.battleStartZoomOut }) { zoom.initialScale = Vector3.one; zoom.targetScale = Vector3.one * 2; }
        var audio = child(go, "Sounds");
        // Several fields share one AudioSource: both slides use Slide, the three impacts use
        // Impact and the three fade-outs use FadeOut, so four sources serve nine fields.
        seq.windowSlideInSound = seq.characterSlideOutSound = sound(audio, "Slide", 0.3f);
        seq.characterSlideInSound = sound(audio, "CharacterSlide", 0.3f);
        seq.logoImpactSound = seq.vsImpactSound = seq.pressToStartImpactSound = sound(audio, "Impact", 0.3f);
        seq.pressStartFadeOutSound = seq.vsFadeOutSound = seq.logoFadeOutSound = sound(audio, "FadeOut", 0.3f);
        return seq;
    }

    /// <summary>
    /// battleCanvas and music are the screen's own. The three dictionaries are read from core with
    /// GetComponent, which gives null for any component core lacks.
    /// </summary>
    static CombatResultScreen result_screen(GameObject screen, GameObject battleCanvas, CombatAudioController music, GameObject core)
    {
        var go = child(screen, "CombatResult");
        var r = go.AddComponent<CombatResultScreen>();
        r.battleCanvas = battleCanvas;
        r.combatSound = music;
        r.victorySound = sound(go, "Victory", 2);
        r.defeatSound = sound(go, "Defeat", 2);
        r.generalDictionary = core.GetComponent<GeneralDictionary>();
        r.unitDictionary = core.GetComponent<UnitDictionary>();
        r.itemDictionary = core.GetComponent<ItemDictionary>();
        r.generalPortrait = part<Image>(go, "GeneralPortrait");
        r.generalLevelDisplay = part<Text>(go, "GeneralLevel");
        r.generalLevelUpEffect = CombatHud.level_up_effect(go);
        // Victory and defeat each get an Image, an alpha modifier pointed at that Image and a
        // scale modifier. Both displays, like every other result panel below, start hidden.
        r.victoryDisplay = child(go, "Victory");
        r.victoryAlphaMod = r.victoryDisplay.AddComponent<ImageAlphaModifier>();
        r.victoryAlphaMod.image = r.victoryDisplay.AddComponent<Image>();
        r.victoryScaleMod = r.victoryDisplay.AddComponent<TargetScaleModifier>();
        r.defeatDisplay = child(go, "Defeat");
        r.defeatAlphaMod = r.defeatDisplay.AddComponent<ImageAlphaModifier>();
        r.defeatAlphaMod.image = r.defeatDisplay.AddComponent<Image>();
        r.defeatScaleMod = r.defeatDisplay.AddComponent<TargetScaleModifier>();
        r.victoryDisplay.SetActive(false);
        r.defeatDisplay.SetActive(false);
        r.currencyDisplay = child(go, "Credits");
        r.coinGainText = part<Text>(r.currencyDisplay, "CreditGain");
        r.currencyDisplay.SetActive(false);
        r.cardDisplay = child(go, "UnitDrop");
        // small_card is called twice. One card is parented under UnitDrop as the single drop
        // display; SetParent with false keeps its local placement. The other stays unparented as
        // smallCardPrefab.
        r.cardReceivedDisplay = CombatHud.small_card().GetComponent<SmallCardDisplay>();
        r.cardReceivedDisplay.transform.SetParent(r.cardDisplay.transform, false);
        r.unitNameDisplay = part<Text>(r.cardDisplay, "UnitName");
        r.cardDisplay.SetActive(false);
        r.itemDisplay = child(go, "ItemDrop");
        r.itemDropDisplay = part<Image>(r.itemDisplay, "ItemImage");
        r.itemNameDisplay = part<Text>(r.itemDisplay, "ItemName");
        r.itemDisplay.SetActive(false);
        r.cardResultHolder = child(go, "UnitCards");
        r.smallCardPrefab = CombatHud.small_card();
        r.revealEffect = child(go, "Reveal");
        r.sceneCleaner = go.AddComponent<CleanUpScene>();
        r.backToMenuButton = child(go, "BackToMenu");
        r.exitButton = r.backToMenuButton.AddComponent<Button>();
        // The back button starts disabled. Its listener names switch_scene as a string, so the
        // name must match the result screen's method.
        r.exitButton.enabled = false;
        r.exitButton.onClick.AddPersistentListener(r, "switch_scene");
        var auto = part<AutomaticBattleRunner>(go, "AutoBattle");
        // The runner takes the screen's SceneObjectSwapperAccScript, so build must add that
        // component before calling this method.
        auto.manager = screen.GetComponent<SceneObjectSwapperAccScript>();
        auto.gameObject.AddComponent<Button>().onClick.AddPersistentListener(auto, "EnableAutoBattle");
        // The whole result screen starts inactive.
        go.SetActive(false);
        return r;
    }

    /// <summary>
    /// The impact spawner and the three shards' scale modifiers all start disabled. Each shard's
    /// modifier is -0.25 on every axis.
    /// </summary>
    static GameObject meteor()
    {
        var go = new GameObject("DropMeteor");
        var impact = go.AddComponent<ParticleImpactSpawner>();
        impact.impactEffect = timed("DropImpact", 1);
        impact.enabled = false;
        for (int i = 0; i < 3; i++)
        {
            var shard = child(go, "Shard" + i);
            shard.AddComponent<ObjectScaleModifier>().scaleModifier = -Vector3.one * 0.25f;
            shard.GetComponent<ObjectScaleModifier>().enabled = false;
        }
        return go;
    }

    // The screen's template (an asset). swapper: the navigator the result screen returns through; core: the dictionaries.
    public static GameObject build(UIScreenSwapper swapper, GameObject core)
    {
        return Engine.BuildAsset(() =>
        {
            var screen = new GameObject("CombatScreen");
            // This component is added first because result_screen reads it from the screen.
            // offline_tester passes null as the swapper here.
            screen.AddComponent<SceneObjectSwapperAccScript>().uiScreenSwapper = swapper;
            var init = part<CombatInitializer>(screen, "CombatManager");
            // One UnitDictionary goes to both the library and the initializer through a chained
            // assignment. The item dictionary goes only to the initializer and the general
            // dictionary only to the library.
            var library = init.gameDataLibrary = init.gameObject.AddComponent<GameDataLibrary>();
            library.unitDictionary = init.unitDictionary = core.GetComponent<UnitDictionary>();
            library.genDictionary = core.GetComponent<GeneralDictionary>();
            init.itemDictionary = core.GetComponent<ItemDictionary>();
            // This stays null unless CombatMaps.register has already run.
            init.defaultCombat = CombatMaps.firstBattle;
            init.tankTierList = tank_tiers();

            // Placed 80 units up at z -13 and pitched 90 degrees, the camera looks straight down
            // on the centre of the map's 100-unit field.
            var mainCam = camera(screen, "BattleCamera", new Vector3(0, 80, -13), new Vector3(90, 0, 0));
            mainCam.tag = "MainCamera";
            // The info camera is a child at zero offset and rotation, so it shares the battle
            // camera's view.
            init.combatInfoCam = camera(mainCam.gameObject, "CombatInfoCamera", Vector3.zero, Vector3.zero);
            init.uiCam = camera(screen, "UICamera", new Vector3(0, 0, -10), Vector3.zero);
            init.uiCam.orthographic = true;

            init.canvasObjLibrary = CombatHud.battle_canvas(screen);
            init.generalInfoDisplay = CombatHud.general_info();
            init.rangeDisplay = CombatHud.range_indicator("RangeDisplay");
            // The drop indicator is a plain holder with Line and Spotter children, hidden until
            // used.
            init.dropIndicator = child(screen, "DropIndicator");
            child(init.dropIndicator, "Line");
            child(init.dropIndicator, "Spotter");
            init.dropIndicator.SetActive(false);
            init.meteorDropPrefab = meteor();

            var tutorial = child(screen, "CombatTutorial");
            init.tutorialSystem = tutorial.AddComponent<TutorialSystem>();
            init.tutorialSystem.enabled = false;
            init.tutorialSystem.combatUICam = mainCam;
            init.tutorialSystem.uiCam = init.uiCam;
            // The four indicators are made inactive and then fetched back with transform.Find by
            // the same names. If a name differs between the array and a Find, Find gives null and
            // .gameObject then throws.
            foreach (var name in new[] { "DropTutorial", "LieutenantAbility", "AbilityFinger", "UnitAbility" }) child(tutorial, name).SetActive(false);
            init.tutorialSystem.dropTutorialIndicators = tutorial.transform.Find("DropTutorial").gameObject;
            init.tutorialSystem.lieutenantAbilityIndicator = tutorial.transform.Find("LieutenantAbility").gameObject;
            init.tutorialSystem.abilityDropFinger = tutorial.transform.Find("AbilityFinger").gameObject;
            init.tutorialSystem.unitAbilityindicator = tutorial.transform.Find("UnitAbility").gameObject;
            init.combat1Tutorial = tutorial.AddComponent<Combat1Tutorial>();
            // The RP tutorial window starts hidden. Both tutorial components share the
            // CombatTutorial object.
            init.combat1Tutorial.rpTutorialWindow = child(tutorial, "RPTutorial");
            init.combat1Tutorial.rpTutorialWindow.SetActive(false);

            var music = part<CombatAudioController>(screen, "CombatMusic");
            // audioRefs index 0 is the battle music and index 1 the ladder's; both are 120-second
            // loops.
            music.audioRefs = new[] { sound(music.gameObject, "BattleBGM", 120, true), sound(music.gameObject, "LadderBGM", 120, true) };
            init.combatAudioController = music;
            init.exitCombat = part<ExitCombatFunction>(screen, "ExitCombat");
            // The pause menu's Exit button is found by its path in the canvas CombatHud builds, so
            // this path must stay in step with that hierarchy.
            Ui.on(init.canvasObjLibrary.transform.Find("PauseMenu/Panel/Exit").GetComponent<Button>(), init.exitCombat, "exit_combat");
            // intro needs the tutorial, and the result screen needs the canvas and the music, so
            // these two calls come after them.
            init.combatPrepAnimation = intro(screen, library.genDictionary, init.combat1Tutorial);
            init.canvasResult = result_screen(screen, init.canvasObjLibrary.gameObject, music, core);
            return screen;
        });
    }

    // The developers' offline battle (OfflineCombatTester): the combat screen with the tester in place of CombatInitializer,
    // set to a battle and the player's deck it makes the player's data from.
    public static GameObject offline_tester(GameObject core, CombatData battle, DeckData playerDeck)
    {
        // build runs first with no swapper, so the tester's screen has no navigator. The second
        // build then edits the finished screen.
        var screen = build(null, core);
        return Engine.BuildAsset(() =>
        {
            var init = screen.GetComponentInChildren<CombatInitializer>();
            // The tester and its data generator are added beside the initializer on CombatManager.
            var t = init.gameObject.AddComponent<OfflineCombatTester>();
            t._TESTCOMBATDATA = battle;
            t._TESTPLAYERDECKDATA = playerDeck;
            t.playerDataGenerator = init.gameObject.AddComponent<TempUserDataGenerator>();
            // Every reference is copied from the initializer before DestroyImmediate removes it,
            // so these lines must stay ahead of that call. After it, the tester alone holds them.
            t.canvasObjLibrary = init.canvasObjLibrary; t.gameDataLibrary = init.gameDataLibrary; t.canvasResult = init.canvasResult;
            t.combatInfoCam = init.combatInfoCam; t.uiCam = init.uiCam; t.dropIndicator = init.dropIndicator; t.meteorDropPrefab = init.meteorDropPrefab;
            t.combatPrepAnimation = init.combatPrepAnimation; t.itemDictionary = init.itemDictionary; t.rangeDisplay = init.rangeDisplay;
            t.generalInfoDisplay = init.generalInfoDisplay; t.exitCombat = init.exitCombat; t.tutorialSystem = init.tutorialSystem;
            t.unitDictionary = init.unitDictionary; t.combat1Tutorial = init.combat1Tutorial; t.combatAudioController = init.combatAudioController;
            Object.DestroyImmediate(init);
            return screen;
        });
    }
}
