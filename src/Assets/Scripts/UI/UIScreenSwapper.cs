using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;

// The screen navigator (SceneObjectSwapperAccScript is its button front): closes the transition doors,
// swaps screens while they are shut and opens them once the new screen has loaded. A screen is made
// fresh from its object (prefab) under this object on every visit, so its Start initializes it, and the
// screen before is deactivated and destroyed; the overworld stays in the scene and is only deactivated.
// Army, upgrade and recycle screens announce the end of their loading through loadingComplete.
public class UIScreenSwapper : MonoBehaviour
{
    public static int maxSceneLoad = 1;     //Screens kept loaded at once (set by QualityDetector); one screen is loaded at a time
    public static bool loadingComplete;
    public static bool doorOpenReady;       //Set by TransitionDoors once the doors are shut
    public static string playerIPAddress;

    public TransitionDoors loadingScreen;

    public GameObject overworldScreen;
    public GameObject armyScreen;
    public GameObject rmtScreen;
    public GameObject factoryScreen;
    public GameObject combatScreen;
    public GameObject upgradeScreen;
    public GameObject collectionScreen;
    public GameObject recycleScreen;
    public GameObject friendScreen;
    public GameObject scoutingScreen;
    public GameObject researchScreen;

    [HideInInspector]
    public GameObject curScreen;            //The open screen (null on the overworld)
    bool swapping;

    void Awake()
    {
        if (playerIPAddress == null)
        {
            playerIPAddress = get_local_ip_address();
        }
    }

    static string get_local_ip_address()
    {
        foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
        {
            foreach (UnicastIPAddressInformation address in netInterface.GetIPProperties().UnicastAddresses)
            {
                if (address.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address.Address))
                {
                    return address.Address.ToString();
                }
            }
        }
        return IPAddress.Loopback.ToString();
    }

    // Shows or hides the resource bar of the screens (ResourceDisplayController reads the flag when it starts)
    public static void ResourceCanvasSwitchModify(bool show)
    {
        ResourceDisplayController.resourceDisplayControl = show;
        foreach (ResourceDisplayController display in FindObjectsOfType<ResourceDisplayController>())
        {
            display.transform.GetChild(0).gameObject.SetActive(show);
        }
    }

    public void initialize_ov_scene_swap() { swap_screen(null, null, false); }
    public void initialize_army_scene_swap() { swap_screen(armyScreen, null, true); }
    public void initialize_factconst_scene_swap() { swap_screen(factoryScreen, null, false); }
    public void initialize_combat_scene_swap() { swap_screen(combatScreen, null, false); }
    public void initialize_collection_scene_swap() { swap_screen(collectionScreen, null, false); }
    public void initialize_recycle_scene_swap() { swap_screen(recycleScreen, null, true); }
    public void initialize_friend_scene_swap() { swap_screen(friendScreen, null, false); }
    public void initialize_scouting_scene_swap() { swap_screen(scoutingScreen, null, false); }
    public void initialize_research_scene_swap() { swap_screen(researchScreen, null, false); }

    // Opens the shop with its window named windowOpt shown
    public void initialize_rmt_scene_swap(string windowOpt)
    {
        swap_screen(rmtScreen, screen =>
        {
            Transform window = screen.transform.Find(windowOpt);
            if (window != null)
            {
                window.gameObject.SetActive(true);
            }
        }, false);
    }

    // prevWindow: the screen the upgrade screen goes back to (0 collection, 1 army)
    public void initialize_upgrade_scene_swap(int deck, int card, int prevWindow)
    {
        swap_screen(upgradeScreen, screen => screen.GetComponentInChildren<UpgradeScreen>(true).initialize_cards(deck, card, prevWindow), true);
    }

    void swap_screen(GameObject screen, Action<GameObject> initScreen, bool waitForLoad)
    {
        if (swapping)
        {
            Debug.Log("Screen swap already in progress");
            return;
        }
        swapping = true;
        StartCoroutine(swap_process(screen, initScreen, waitForLoad));
    }

    IEnumerator swap_process(GameObject screen, Action<GameObject> initScreen, bool waitForLoad)
    {
        doorOpenReady = false;
        loadingScreen.gameObject.SetActive(true);
        loadingScreen.close_doors();
        while (!doorOpenReady)
        {
            yield return null;
        }

        if (curScreen != null)
        {
            curScreen.SetActive(false);
            Destroy(curScreen);
        }
        loadingComplete = !waitForLoad;
        if (screen == null)
        {
            curScreen = null;
            overworldScreen.SetActive(true);
        }
        else
        {
            overworldScreen.SetActive(false);
            curScreen = Instantiate(screen, transform);
            curScreen.SetActive(true);
            if (initScreen != null)
            {
                initScreen(curScreen);
            }
        }

        while (!loadingComplete)
        {
            yield return null;
        }
        doorOpenReady = false;
        loadingScreen.open_doors();
        while (loadingScreen.closed)
        {
            yield return null;
        }
        swapping = false;
    }
}
