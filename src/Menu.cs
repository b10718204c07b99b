/*
 * Runs the game's menu layer from one object. It turns taps into menu actions and plays the screen
 * changes between main menu, level select, play and game over. It also handles sound and music
 * toggles, the shop panel, rewarded and interstitial ads, in-app purchases, link sharing, and
 * Google Play scores and achievements. Update hit-tests the pointer against colliders on layer 8
 * and, on release, dispatches on the collider's name, gated by _active and the static ADS_mode and
 * Pop_UP_mode flags. Most transitions are coroutines that time iTween moves and fades against
 * WaitForSeconds, so their delays decide what appears or hides first. Game_Manager on the same
 * object holds plasma, scores and play state, while persistent flags live in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GooglePlayGames;
using Heyzap;
using Unibill;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Needs a Game_Manager on the same GameObject, since Start fetches it there and most screen
/// changes call into it.
/// </summary>
public class Menu:MonoBehaviour
{
    #region Public Varibles

    /// <summary>
    /// Objects shown during play and hidden on the menu and game-over screens. Intro reads indices
    /// 1 to 3, and challenge mode hides indices 4 and 7, so the array needs at least eight slots
    /// when that mode is used; null slots are skipped by the loops.
    /// </summary>
    public GameObject[] hidden;
    /// <summary>
    /// Main-menu objects. Index 1 is the title header and index 4 the level-select header, both
    /// cached in Start; indices 2 and 3 are the two pieces moved by Floating, Intro and _START_2.
    /// Null slots are skipped by the show and hide loops.
    /// </summary>
    public GameObject[] menu;
    /// <summary>
    /// Game-over panel objects. The loops over this array do not skip nulls, so every slot must be
    /// assigned.
    /// </summary>
    public GameObject[] game_over;
    /// <summary>
    /// Menu buttons; indices 0 to 5 are read. Index 0 is only faded, while 1 to 5 are also slid
    /// away in Remover and slid back to the positions saved in Start.
    /// </summary>
    public Transform[] buttons;
    private Game_Manager g_manager;
    public Level_Manager lvl_manager;
    public Transform el_a_m;
    public Transform el_b_m;
    /// <summary>
    /// Set from outside rather than in the inspector. Intro places these two at the centre and
    /// slides them apart to x = -2.836 and 2.836.
    /// </summary>
    [HideInInspector]
    public Transform el_0;
    [HideInInspector]
    public Transform el_3;

    /// <summary>
    /// Sound-effect switch, static so it can be read without a reference to this component. Start
    /// turns it on in every run, and Sound flips it and picks the matching icon.
    /// </summary>
    public static bool sounds;

    /// <summary>
    /// Music switch, static like sounds. Start turns it on, and Music flips it and mutes both music
    /// sources and the wind sound together.
    /// </summary>
    public static bool musics;
    [Header("                    __MUSIC__     ")]
    public SpriteRenderer music_rend;
    public Sprite music_disabled;
    public Sprite music_enabled;

    public AudioSource music_audio_a;
    public AudioSource music_audio_b;
    public Music_Switcher music_switcher;
    [Header("                    __SOUND__     ")]
    public SpriteRenderer sound_rend;

    public Sprite sound_disabled;
    public Sprite sound_enabled;
    public AudioSource sound_audio;

    /// <summary>
    /// Effect clips read at indices 0 to 4: 0 for the start swap, 1 for clicks and intro hits, 2
    /// for ad and purchase rewards, 3 for game over and 4 for the splash.
    /// </summary>
    public AudioClip[] clips;

    /// <summary>
    /// Current alpha of the menu fade. Fade stores each iTween value here, Remover starts its next
    /// fade from it, and Show_MENU resets it to 1.
    /// </summary>
    private float _alpha;
    private SpriteRenderer Header;
    private SpriteRenderer Level_Header;

    [Header("                    __*****__     ")]
    public Animation swap;
    public Animation unlocked_info;

    /// <summary>
    /// Renderer last tinted grey while a touch is held; it is set back to white when the touch
    /// moves off every collider or is released.
    /// </summary>
    private SpriteRenderer current_col_hover;
    /// <summary>
    /// Counts calls to Show_MENU. It is zero only before the first call, which is why that first
    /// call skips sliding the buttons back: Remover has not moved them yet.
    /// </summary>
    public int game_start_index;
    /// <summary>
    /// Gates all tap handling in Update. Play, Continue, Replay and _START_2 clear it; the splash
    /// and Show_Game_Over set it. Floating only moves the title pieces while it is true.
    /// </summary>
    public bool _active;
    /// <summary>
    /// Mask 1 &lt;&lt; 8 matches layer 8 only, so every tap test ignores colliders on other layers.
    /// </summary>
    private LayerMask lm_inter;
    /// <summary>
    /// True only when the current touch began on the challenge button, so a release on that button
    /// counts only for a press that started there. It is cleared at the end of every release.
    /// </summary>
    bool can_press_chalange;
    public I_Move i_move;
    public I_Back i_back;
    /// <summary>
    /// Seconds played since the last rate-prompt check; Update adds to it only while
    /// Game_Manager.game_ready is set.
    /// </summary>
    private float rate_us_timer;

    #endregion Public Varibles

    #region ~~~_PAGINATION_~~~

    public Transform Levels;
    public Transform[] all;
    public Transform shop;
    public Transform panel;
    private Vector3 button_1_pos;
    private Vector3 button_2_pos;
    private Vector3 button_3_pos;
    private Vector3 button_4_pos;
    private Vector3 button_5_pos;
    private Vector3 touch_pos_a;
    private Vector3 touch_pos_b;
    /// <summary>
    /// Set by Open_Shop and cleared 0.5 s after Hide_Shop starts; while set, further shop taps are
    /// ignored so the slide-in cannot stack.
    /// </summary>
    private bool shop_mode;
    #endregion ~~~_PAGINATION_~~~

    #region ~~~_GoogleService_~~~

    /// <summary>
    /// Whether the leaderboard and achievement buttons are currently scaled open; each GameService
    /// run flips it.
    /// </summary>
    private bool is_buttons_opened;
    public Transform leader_tr;
    public Transform achive_tr;

    #endregion ~~~_GoogleService_~~~

    #region ~~~_EFFECTS_~~~
    [Header("                    __Effects__     ")]
    public ParticleSystem Rain_Game_Over;
    public ParticleSystem wind;
    public ParticleSystem Blow_game_over;
    public SpriteRenderer plasma_glow;
    public ParticleSystem plasm_particle;

    #endregion ~~~_EFFECTS_~~~

    #region ~~~_ADS_Reward_~~~
    /// <summary>
    /// While true, normal button releases and hover tinting are ignored. The splash holds it for
    /// its first seven seconds, and the rewarded-ad listener clears it.
    /// </summary>
    public static bool ADS_mode;
    /// <summary>
    /// True while the no-ads pop-up is open. Normal button handling stops, and only the pop-up's
    /// three buttons respond until Close_Ads clears it.
    /// </summary>
    public static bool Pop_UP_mode;
    /// <summary>
    /// Plasma to grant when a rewarded ad completes, set by Check_ADS before the ad reports its
    /// result.
    /// </summary>
    int regard_plasm;
    /// <summary>
    /// Chooses the reward animation in the ad listener: 1 plays the particle path, 2 the b-then-a
    /// animations, 3 animation c and 4 no animation.
    /// </summary>
    int show_order;
    [Header("                    __ADS__     ")]
    public Animation plasm_ad_anim_a;
    public Animation plasm_ad_anim_b;
    public Animation plasm_ad_anim_c;
    public Animation plasm_ad_anim_d;
    #endregion ~~~_ADS_Reward_~~~

    #region ~~~_UNITY_~~~

    private void Awake()
    {
        // Leaves screen dimming to the device setting, turns off multi-touch and caps the frame
        // rate at 60.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
        game_start_index = 0;
        ADS_mode = false;
        regard_plasm = 0;
        // Awake runs before any Start, so the mask and ad counters are ready before the first
        // Update or game-over check.
        lm_inter = (1 << 8);
        shop_mode = false;
        // Interstitial frequency: a pause ad shows on every second CHECK_Pause_ADS call and a
        // game-over ad on every third CHECK_Game_Over_ADS call.
        max_pause_ads = 2;
        max_game_over_ads = 3;
        current_pause_ads = 0;
        current_game_over_ads = 0;
    }

    private void Start()
    {
        // Taken from the same GameObject; every plasma change and screen switch below relies on
        // it.
        g_manager = this.gameObject.GetComponent<Game_Manager>();
        _active = false;
        sounds = true;
        musics = true;
        _alpha = 1f;
        // The title and level-select headers are cached here so that Fade can cross-fade them, one
        // going down as the other comes up.
        Header = menu[1].GetComponent<SpriteRenderer>();
        Level_Header = menu[4].GetComponent<SpriteRenderer>();
        #region ~~~_New_GooglePlayGames_~~~

        PlayGamesPlatform.Activate();

        #endregion ~~~_New_GooglePlayGames_~~~

        #region ~~~_InAPP_Service_~~~

        // The billing callbacks are attached here, well before Hide_Splash calls
        // Unibiller.Initialise. onBillerReady and later purchase events therefore have handlers
        // when they fire.
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;

        

        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        Unibiller.onPurchaseDeferred += onDeferred;

        #endregion ~~~_InAPP_Service_~~~

        #region ~~~_INTRO_~~~

        // The shop stays active through the splash. Hide_Splash turns it off 5 s later (1 + 0.5 +
        // 3.5 s of waits).
        shop.gameObject.SetActive(true);
        StartCoroutine(Hide_Splash());
        // Wind and rain draw behind the default layer at order -2, while the game-over burst draws
        // on layer l1 at order 5, in front.
        wind.GetComponent<Renderer>().sortingLayerName = "Default";
        wind.GetComponent<Renderer>().sortingOrder = -2;
        Rain_Game_Over.GetComponent<Renderer>().sortingLayerName = "Default";
        Rain_Game_Over.GetComponent<Renderer>().sortingOrder = -2;
        Blow_game_over.GetComponent<Renderer>().sortingLayerName = "l1";
        Blow_game_over.GetComponent<Renderer>().sortingOrder = 5;
        // Start-up positions of buttons 1 to 5; Show_MENU tweens the buttons back to them after
        // Remover has slid them off screen.
        button_1_pos = buttons[1].localPosition;
        button_2_pos = buttons[2].localPosition;
        button_3_pos = buttons[3].localPosition;
        button_4_pos = buttons[4].localPosition;
        button_5_pos = buttons[5].localPosition;
        #endregion ~~~_INTRO_~~~
    }

    private void Update()
    {
        // The pointer is converted to world space once per frame, and only its x and y are used
        // for the 2D overlap tests below.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 p = new Vector3(worldPos.x, worldPos.y, worldPos.z=0f);
        #region ~~~_COLLISION_~~~

        // Nothing below reacts to touches unless _active is set. The play timers at the end still
        // run every frame.
        if (_active)
        {
             
            // On press, the only thing recorded is whether it began on the challenge button, and
            // only when no ad is showing.
            if (Input.GetMouseButtonDown(0))
            {
                Collider2D hit_true = Physics2D.OverlapPoint(new Vector2(p.x, p.y), lm_inter);
                if (!ADS_mode)
                {
                    if (hit_true != null && hit_true.name == "challenge")
                    {
                        can_press_chalange = true;
                    }
                }              
            }

            // While held, the collider under the pointer is tinted to 70 % grey; moving off all
            // colliders restores the last tinted one to white.
            if (Input.GetMouseButton(0))
            {
                Collider2D hit = Physics2D.OverlapPoint(new Vector2(p.x, p.y), lm_inter);
                if (!ADS_mode)
                {
                    if (hit != null)
                    {
                        
                        current_col_hover = hit.GetComponent<SpriteRenderer>();
                        current_col_hover.color = new Color(0.7f, 0.7f, 0.7f, 1f);
                    }
                    else
                    {
                        if (current_col_hover != null)
                        {
                            current_col_hover.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }

            }

            // Actions fire on release rather than press, so dragging off a button before lifting
            // cancels it.
            if (Input.GetMouseButtonUp(0))
            {
                Collider2D hit = Physics2D.OverlapPoint(new Vector2(p.x, p.y), lm_inter);

                // Normal buttons respond only when neither an ad nor the no-ads pop-up is active;
                // the pop-up has its own handler further down.
                if (!ADS_mode && !Pop_UP_mode)
                {
                   
                    if (hit != null)
                    {
                        sound_audio.clip = clips[1];
                        sound_audio.volume = 0.4f;
                        sound_audio.pitch = 1f;
                        sound_audio.Play();

                        // Dispatch is by the GameObject name of the hit collider, so renaming a
                        // button in the scene silently disconnects it.
                        switch (hit.name)
                        {
                            case "play":
                                
                                StartCoroutine(_START_1(1f));
                                HZIncentivizedAd.Fetch();
                                break;

                            case "home":
                                
                                Show_MENU(0.8f);
                                break;

                            case "continue":
                                // Continuing needs at least plasma_without_replay_count plasma.
                                // Otherwise plasma_glow_fade flashes the red glow up to full and
                                // back to zero over 0.8 s.
                                if (Game_Manager.plasma >= g_manager.plasma_without_replay_count)
                                {
                                    
                                    Continue();
                                    g_manager.Update_Text();
                                }
                                else
                                {
                                    iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 2f, "onupdate", "plasma_glow_fade", "time", 0.8f, "easetype", iTween.EaseType.linear));
                                }
                                break;

                            case "replay":
                                Replay();
                                break;

                            case "sound":
                               
                                Sound(sound_rend, sound_enabled, sound_disabled, true);
                                break;

                            case "music":
                                Music(music_rend, music_enabled, music_disabled, true);
                                break;

                            case "rate":
                                Application.OpenURL("market://details?id=com.ixrarix.twist");
                                break;

                            case "shop":
                                // Ignored while the shop is already open, because Open_Shop would
                                // otherwise slide the other panels another 13 units.
                                if (!shop_mode)
                                {
                                    Open_Shop();
                                }
                                break;

                            case "_*plasms":
                                StartCoroutine(Scroll_To_Plasm(0f));
                                break;

                            case "_*meteors":
                                StartCoroutine(Scroll_To_Meteors(0f));
                                break;

                            case "GoogleService":
                                // Stopping first cancels a pending six-second auto-close, so each
                                // tap only toggles the Google buttons open or shut.
                                StopCoroutine("GameService");
                                StartCoroutine("GameService");
                                break;

                            case "achive":
                                Achivement();
                                break;

                            case "leader":
                                LeaderBoard();
                                break;

                            case "share":
                                FB_Share();
                                break;

                            case "ads":

                                No_Ads();
                                break;

                            case "challenge":
                                // Accepted only if the touch started on the same button;
                                // can_press_chalange is set on press for this.
                                if (can_press_chalange)
                                {
                                    hit.GetComponent<Chalenge_Button>().Press();
                                    
                                }
                                break;



                            // Both ad buttons grant 30 plasma and differ only in the reward
                            // animation, order 1 or 2.
                            case "_*watc_ad":
                                Check_ADS(30, 1);
                                break;

                            case "ad_video":
                                Check_ADS(30, 2);
                                break;

                            case "_*back":
                                StartCoroutine(Hide_Shop());
                                break;

                            case "shop_1":
                                Buy_50_Plasma();
                                break;

                            case "shop_2":
                                Buy_150_Plasma();
                                break;

                            case "shop_3":
                                Buy_450_Plasma();
                                break;

                            case "shop_4":
                                Buy_1800_Plasma();
                                break;
                        }
                        

                        // Every handled release resets the last hover tint to white.
                        if (current_col_hover != null)
                        {
                            current_col_hover.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }

                // Checked after the normal branch on the same release, so a tap that opens the
                // pop-up also passes through here. Only disable_ads, restore and close_ads act in
                // this branch.
                if (Pop_UP_mode)
                {
                    
                    if (hit != null)
                    {
                        sound_audio.clip = clips[1];
                        sound_audio.volume = 0.4f;
                        sound_audio.pitch = 1f;
                        sound_audio.Play();

                        switch (hit.name)
                        {
                            case "disable_ads":
                               
                                Disable_Ads();
                                break;

                            case "restore":
                                Restore();
                                break;

                            case "close_ads":

                                StartCoroutine(Close_Ads());
                                break;
                        }
                            
                        if (current_col_hover != null)
                        {
                            current_col_hover.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }
                 
                // Reset on every release, handled or not, so a later press must start on the
                // challenge button again.
                can_press_chalange = false;
            }
        }

        #endregion ~~~_COLLISION_~~~

        #region ~~~_TIMER_~~~
        // Both play timers advance only while a game is running; rate_us_timer feeds Rate_Us at
        // game over.
        if (Game_Manager.game_ready)
        {
            rate_us_timer += Time.deltaTime;
            Game_Manager.global_timer += Time.deltaTime;
        }
        #endregion ~~~_TIMER_~~~
    }

    #endregion ~~~_UNITY_~~~

    /// <summary>
    /// With change false it only updates the icon from the static flag, which Show_MENU uses to
    /// keep the icon in step. With change true it first flips the flag and mutes or unmutes the
    /// effect source.
    /// </summary>
    public void Sound(SpriteRenderer sp, Sprite enable, Sprite disable, bool change)
    {
        if (change)
        {
            sounds = !sounds;
            sound_audio.mute = !sounds;
        }
        if (sounds)
        {
            sp.sprite = enable;
        }
        else
        {
            sp.sprite = disable;
        }
    }

    /// <summary>
    /// Same pattern as Sound, but a flip mutes both music sources and the wind's audio source
    /// together.
    /// </summary>
    public void Music(SpriteRenderer sp, Sprite enable, Sprite disable, bool change)
    {
        if (change)
        {
            musics = !musics;
            music_audio_a.mute = !musics;
            music_audio_b.mute = !musics;
            wind.GetComponent<AudioSource>().mute = !musics;
        }
        if (musics)
        {
            sp.sprite = enable;
        }
        else
        {
            sp.sprite = disable;
        }
    }

    #region ~~~_ADS_Rate_Us_~~~
    public GameObject Rate_Us_pref;

    private void Rate_Us()
    {
        // Example: 350 seconds stored and 60 this session give 410, which reaches 400, so the
        // prompt prefab opens and the store is zeroed. With 300 stored it would save 360 and wait.
        // Fractions of a second are dropped at each save by the int cast.
        float rate_holder = PlayerPrefs.GetInt("rate_us_time");
        float rate_holder2 = rate_holder + rate_us_timer;
        // The running total of play time is saved, so the session timer counts on from zero. Once
        // it reaches 400 seconds, the rate prompt opens and the stored time goes back to zero.
        PlayerPrefs.SetInt("rate_us_time", (int)rate_holder2);
        rate_us_timer = 0;



        if (rate_holder2 >= 400f)
        {

            Instantiate(Rate_Us_pref, Vector3.zero, Quaternion.identity);
            rate_us_timer = 0;
            PlayerPrefs.SetInt("rate_us_time", 0);
        }
    }
    #endregion ~~~_ADS_Rate_Us_~~~

    #region ~~~_PAGINATION_~~~


    /// <summary>
    /// Slides every active panel in all 13 units right, relative to where it is, and brings the
    /// shop to local x 0. After 0.3 s the shop's inner panel scrolls to the meteors page.
    /// </summary>
    public void Open_Shop()
    {
        shop.gameObject.SetActive(true);
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] != null && all[i].gameObject.activeSelf)
            {
                iTween.MoveBy(all[i].gameObject, iTween.Hash("x", 13, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
            }
        }

        iTween.MoveTo(shop.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        StartCoroutine(Scroll_To_Meteors(0.3f));
        shop_mode = true;
    }

    /// <summary>
    /// Reverses Open_Shop: the shop moves 13 units left, and every panel in all, active or not,
    /// returns to local x 0. The inner panel goes back to the plasma page.
    /// </summary>
    private IEnumerator Hide_Shop()
    {
        iTween.MoveBy(shop.gameObject, iTween.Hash("x", -13, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] != null)
            {
                iTween.MoveTo(all[i].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
            }
        }
        StartCoroutine(Scroll_To_Plasm(0f));
        // Waits for the 0.5 s slide to end before clearing shop_mode and deactivating the shop, so
        // the tween is not cut off.
        yield return new WaitForSeconds(0.5f);
        shop_mode = false;  
        shop.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scrolls the shop's inner panel to local x 0 (the plasma page) after t seconds.
    /// </summary>
    public IEnumerator Scroll_To_Plasm(float t)
    {
        yield return new WaitForSeconds(t);
        iTween.MoveTo(panel.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuart));
    }

    /// <summary>
    /// Scrolls the same panel to local x 1494 (the meteors page) after t seconds; Open_Shop passes
    /// 0.3 so the scroll starts while the shop is still sliding in.
    /// </summary>
    public IEnumerator Scroll_To_Meteors(float t)
    {
        yield return new WaitForSeconds(t);
        iTween.MoveTo(panel.gameObject, iTween.Hash("x", 1494, "islocal", true, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuart));
    }

    #endregion ~~~_PAGINATION_~~~

    #region ~~~_ADS_REWARD_~~~
    /// <summary>
    /// The reward fields are set after StartCoroutine. They are read only by the listener when the
    /// ad reports a result, which happens later, so the order is harmless.
    /// </summary>
    public void Check_ADS(int plasm, int order)
    {
        StartCoroutine(Check_ADS_Status(0f, true));
        regard_plasm = plasm;
        show_order = order;
    }

    /// <summary>
    /// If an ad is ready it is shown; otherwise only a new fetch starts and nothing is shown for
    /// this tap. The listener is attached in either case.
    /// </summary>
    public IEnumerator Check_ADS_Status(float wait, bool show)
    {
        yield return new WaitForSeconds(wait);
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
            
        }
        else
        {
            
            HZIncentivizedAd.Fetch();
        }

        // Called by the ad library with each display state. A completed view starts the reward
        // coroutine picked by show_order, and an incomplete one grants nothing.
        HZIncentivizedAd.AdDisplayListener listener = delegate(String adState, String adTag)
        {
            if (adState.Equals("incentivized_result_complete"))
            {
                if (show_order == 2)
                {
                    StartCoroutine(regard_delay_a());
                    
                    
                }
                else if (show_order == 1)
                {
                    StartCoroutine(regard_delay_b());
                    
                }
                else if (show_order == 3)
                {
                    StartCoroutine(regard_delay_c());
                    
                    

                }
                else if (show_order == 4)
                {
                    StartCoroutine(regard_delay_d());

                }
                

            }

            if (adState.Equals("incentivized_result_incomplete"))
            {
                // The user did not watch the ad for the entire duration.
                // Do not reward them.
                

            }
            // Runs for every state reported, not only results, and fetches the next ad so one is
            // ready for the next tap.
            ADS_mode = false;
            HZIncentivizedAd.Fetch();
        };
        // The listener captures this component, so it reads show_order and regard_plasm as they
        // are when the ad reports back, not when it was registered.
        HZIncentivizedAd.SetDisplayListener(listener);
        
    }

    /// <summary>
    /// Order 2 reward: the b animation starts at 0.3 s, and at 0.55 s the plasma is added, the
    /// counter refreshed, the a animation played and the reward sound played at full volume.
    /// </summary>
    private IEnumerator regard_delay_a()
    {
        yield return new WaitForSeconds(0.3f);
        plasm_ad_anim_b.Play();
        yield return new WaitForSeconds(0.25f);
        Game_Manager.plasma += regard_plasm;
        g_manager.Update_Text();
        plasm_ad_anim_a.Play();
        sound_audio.clip = clips[2];
        sound_audio.volume = 1f;
        sound_audio.Play();
    }

    /// <summary>
    /// Order 1 reward: plasma particles play at double speed from 0.3 s, and the plasma is credited
    /// only at 2.3 s, after the particles have flown.
    /// </summary>
    private IEnumerator regard_delay_b()
    {
        yield return new WaitForSeconds(0.3f);
        plasm_particle.playbackSpeed = 2;
        plasm_particle.Play();
        yield return new WaitForSeconds(2f);
        Game_Manager.plasma += regard_plasm;
        g_manager.Update_Text();
        sound_audio.clip = clips[2];
        sound_audio.volume = 1f;
        sound_audio.Play();
        
    }

    /// <summary>
    /// Order 3 reward: animation c starts at 0.3 s and the plasma lands at 0.8 s.
    /// </summary>
    private IEnumerator regard_delay_c()
    {
        yield return new WaitForSeconds(0.3f);
        plasm_ad_anim_c.Play();
        yield return new WaitForSeconds(0.5f);
        Game_Manager.plasma += regard_plasm;
        g_manager.Update_Text();
        sound_audio.clip = clips[2];
        sound_audio.volume = 1f;
        sound_audio.Play();
    }

    /// <summary>
    /// Order 4 reward: no animation, just the same 0.8 s total delay before crediting plasma.
    /// </summary>
    private IEnumerator regard_delay_d()
    {
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.5f);
        Game_Manager.plasma += regard_plasm;
        g_manager.Update_Text();
        sound_audio.clip = clips[2];
        sound_audio.volume = 1f;
        sound_audio.Play();
    }
	#endregion ~~~_ADS_REWARD_~~~

    /// <summary>
    /// Bobs menu pieces 2 and 3 in opposite directions between local y 1.8 and 2.2, swapping every
    /// 2 s, but only while _active is set. The loop keeps running when inactive.
    /// </summary>
    private IEnumerator Floating()
    {
        if (_active)
        {
            iTween.MoveTo(menu[2].gameObject, iTween.Hash("y", 2.2f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));
            iTween.MoveTo(menu[3].gameObject, iTween.Hash("y", 1.8f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));
        }
        yield return new WaitForSeconds(2f);
        if (_active)
        {
            iTween.MoveTo(menu[3].gameObject, iTween.Hash("y", 2.2f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));
            iTween.MoveTo(menu[2].gameObject, iTween.Hash("y", 1.8f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));
        }
        yield return new WaitForSeconds(2f);
        // Restarted by its string name so that StopCoroutine("Floating") in Show_MENU can end the
        // chain; only coroutines started by name can be stopped by name.
        StartCoroutine("Floating");
    }

    /// <summary>
    /// Clears the main menu for level select. The alpha fades from its current value to 0 over 1.5
    /// s through Fade, buttons 1 and 2 move to the lower corners, 3 moves 15 up, and 4 and 5 move
    /// 10 left and right.
    /// </summary>
    private IEnumerator Remover()
    {
        yield return new WaitForSeconds(0f);
        Vector3 button_1_new_pos = new Vector3(-7f, -9f, 0f);
        Vector3 button_2_new_pos = new Vector3(7f, -9f, 0f);

        // iTween calls Fade by name on this GameObject each frame with the interpolated value.
        iTween.ValueTo(gameObject, iTween.Hash("from", _alpha, "to", 0, "onupdate", "Fade", "time", 1.5f, "easetype", iTween.EaseType.easeOutExpo));

        iTween.MoveTo(buttons[1].gameObject, iTween.Hash("position", button_1_new_pos, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(buttons[2].gameObject, iTween.Hash("position", button_2_new_pos, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.MoveBy(buttons[3].gameObject, iTween.Hash("y", 15f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.MoveBy(buttons[4].gameObject, iTween.Hash("x", -10f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.MoveBy(buttons[5].gameObject, iTween.Hash("x", 10f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
    }

    #region ~~~Navigation~~~

    /// <summary>
    /// Applies one fade step. Menu sprites get alpha var, while the level header gets 1 - var, so
    /// the two cross-fade.
    /// </summary>
    private void Fade(float var)
    {
        _alpha = var;
        SpriteRenderer b_0_pic = buttons[0].GetComponent<SpriteRenderer>();
        SpriteRenderer b_1_pic = buttons[1].GetComponent<SpriteRenderer>();
        SpriteRenderer b_2_pic = buttons[2].GetComponent<SpriteRenderer>();
        SpriteRenderer b_3_pic = buttons[3].GetComponent<SpriteRenderer>();
        SpriteRenderer b_4_pic = buttons[4].GetComponent<SpriteRenderer>();
        SpriteRenderer b_5_pic = buttons[5].GetComponent<SpriteRenderer>();

        // A sprite already at alpha 0 is skipped. A button hidden elsewhere stays hidden, and once
        // the fade reaches exactly 0 these sprites stop changing until Show_MENU sets them back to
        // 1.
        if (Header.color.a != 0f)
        {
            Header.color = new Color(1f, 1f, 1f, _alpha);
            menu[2].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, _alpha);
            menu[3].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, _alpha);
        }
        // The level header keeps following 1 - _alpha only until it is fully opaque. Example: a
        // step with _alpha 0.3 makes it 0.7, and the last step at 0 makes it 1 and ends its
        // updates.
        if (Level_Header.color.a < 1f)
        {
            Level_Header.color = new Color(1f, 1f, 1f, (1f - _alpha));
        }
        if (b_0_pic.color.a != 0f)
        {
            b_0_pic.color = new Color(1f, 1f, 1f, _alpha);
        }
        if (b_1_pic.color.a != 0f)
        {
            b_1_pic.color = new Color(1f, 1f, 1f, _alpha);
        }
        if (b_2_pic.color.a != 0f)
        {
            b_2_pic.color = new Color(1f, 1f, 1f, _alpha);
        }
        if (b_3_pic.color.a != 0f)
        {
            b_3_pic.color = new Color(1f, 1f, 1f, _alpha);
        }
        if (b_4_pic.color.a != 0f)
        {
            b_4_pic.color = new Color(1f, 1f, 1f, _alpha);
        }
        if (b_5_pic.color.a != 0f)
        {
            b_5_pic.color = new Color(1f, 1f, 1f, _alpha);
        }
    }

    #endregion ~~~Navigation~~~

    #region ~~~BUTTONS~~~

    /// <summary>
    /// Opening animation when play starts, launched by _START_2 and lasting about 2.45 s (0.5 + 0.1
    /// + 0.2 + 0.2 + 0.3 + 0.4 + 0.6 + 0.15). It finishes before _START_2's next 3 s wait ends. It
    /// slides the play objects in, dips the title pieces and swaps them, then drops el_a_m and
    /// el_b_m into place with click sounds.
    /// </summary>
    private IEnumerator Intro()
    {
        el_0.localPosition = new Vector3(-0.92f, -5.89f, 0f);
        el_3.localPosition = new Vector3(0.92f, -5.89f, 0f);
        hidden[2].SetActive(true);
        hidden[3].SetActive(true);
        hidden[1].SetActive(true);
        hidden[1].transform.position = new Vector3(9f, 0f, 0f);
        hidden[3].transform.localPosition = new Vector3(0f, -18f, 0f);

        iTween.MoveTo(hidden[1].gameObject, iTween.Hash("x", 0, "time", 0.7f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveTo(hidden[3].gameObject, iTween.Hash("y", 1.9f, "time", 0.7f, "easetype", iTween.EaseType.easeOutCubic));

        el_a_m.localPosition = new Vector3(-0.92f, -12f, 0f);
        el_b_m.localPosition = new Vector3(0.92f, -12f, 0f);
        yield return new WaitForSeconds(0.5f);

        iTween.MoveTo(menu[2].gameObject, iTween.Hash("y", -5.5f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(menu[3].gameObject, iTween.Hash("y", -5.5f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.1f);
        sound_audio.pitch = 0.5f;
        sound_audio.volume = 1f;
        sound_audio.clip = clips[1];
        sound_audio.Play();
        yield return new WaitForSeconds(0.2f);

        // The title pieces are hidden while off screen and only re-enabled after being parked at y
        // -15, so the jump is not visible.
        menu[2].GetComponent<SpriteRenderer>().enabled = false;
        menu[3].GetComponent<SpriteRenderer>().enabled = false;

        g_manager.Glowing();
        iTween.MoveBy(el_0.gameObject, iTween.Hash("y", -0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveBy(el_3.gameObject, iTween.Hash("y", -0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(0.2f);

        iTween.MoveBy(el_0.gameObject, iTween.Hash("y", 0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveBy(el_3.gameObject, iTween.Hash("y", 0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(0.3f);

        menu[2].transform.localPosition = new Vector3(0f, -15f, 0f);
        menu[3].transform.localPosition = new Vector3(0f, -15f, 0f);

        menu[2].GetComponent<SpriteRenderer>().enabled = true;
        menu[3].GetComponent<SpriteRenderer>().enabled = true;

        yield return new WaitForSeconds(0.4f);
        iTween.MoveTo(el_0.gameObject, iTween.Hash("x", -2.836f, "islocal", true, "time", 0.6f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveTo(el_3.gameObject, iTween.Hash("x", 2.836f, "islocal", true, "time", 0.6f, "easetype", iTween.EaseType.easeOutCubic));
        sound_audio.pitch = 2f;
        sound_audio.volume = 1f;
        sound_audio.clip = clips[1];
        sound_audio.Play();

        yield return new WaitForSeconds(0.6f);
        sound_audio.pitch = 1f;
        sound_audio.clip = clips[1];
        sound_audio.Play();
        iTween.MoveTo(el_a_m.gameObject, iTween.Hash("y", -5.891f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic));
        yield return new WaitForSeconds(0.15f);
        sound_audio.pitch = 1f;
        sound_audio.clip = clips[1];
        sound_audio.Play();
        iTween.MoveTo(el_b_m.gameObject, iTween.Hash("y", -5.891f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic));
    }

    #endregion ~~~BUTTONS~~~

    #region ~~~Start_Game~~~

    /// <summary>
    /// Moves from the main menu to level select: Remover runs at once, and after tm seconds the
    /// level panel slides to local y 168. Every menu object is hidden except the level header at
    /// index 4. back_state 1 records that level select is open.
    /// </summary>
    public IEnumerator _START_1(float tm)
    {
        StartCoroutine(Remover());
        g_manager.fade_screen.gameObject.SetActive(false);
        yield return new WaitForSeconds(tm);
        iTween.MoveTo(Levels.gameObject, iTween.Hash("y", 168f, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeOutCubic));

        for (int i = 0; i < menu.Length; i++)
        {
            if (menu[i] != null)
            {
                menu[i].SetActive(false);
            }
        }

        menu[4].SetActive(true);
        lvl_manager.back_state = 1;
    }

    /// <summary>
    /// Sends the level panel back up to y 1600 and brings the menu back 0.1 s before that slide
    /// ends. Example: time_back 0.8 shows the menu at 0.7 s.
    /// </summary>
    public IEnumerator Back_to_Menu(float time_back, float time_menu_show)
    {
        iTween.MoveTo(Levels.gameObject, iTween.Hash("y", 1600f, "islocal", true, "time", time_back, "easetype", iTween.EaseType.easeOutCubic));
        yield return new WaitForSeconds(time_back-0.1f);
        // Remover's fade left these two pieces at alpha 0, and Fade skips zero-alpha sprites, so
        // they are made opaque here before the menu reappears.
        menu[2].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        menu[3].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        Show_MENU(time_menu_show);
    }

    /// <summary>
    /// Starts a run from level select. Taps are switched off, the level panel slides away, the
    /// title pieces are reset and swapped with a sound, and a random track is chosen. After 2.5 s
    /// the wind plays and Intro starts. After another 3 s the menu is hidden, the play objects
    /// shown and Game_Manager._Start is called.
    /// </summary>
    public IEnumerator _START_2()
    {
        _active = false;
        i_move.Move(true);
        iTween.MoveTo(Levels.gameObject, iTween.Hash("y", 1600f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic));
        menu[4].SetActive(false);
        menu[2].gameObject.SetActive(true);
        menu[3].gameObject.SetActive(true);
        // Stops Floating's running tweens on the title pieces so they do not drag them away from
        // the position set next.
        iTween.Stop(menu[2].gameObject);
        iTween.Stop(menu[3].gameObject);
        menu[2].transform.localPosition = new Vector3(-0.92f, 2f, 0f);
        menu[3].transform.localPosition = new Vector3(0.92f, 2f, 0f);
        swap.Play();
        sound_audio.pitch = 1.7f; ;
        sound_audio.volume = 1f;
        sound_audio.clip = clips[0];
        sound_audio.Play();

        #region ~~Music~~
        music_audio_a.pitch = 1f;
        music_audio_a.volume = 0.5f;

        music_audio_b.pitch = 1f;
        music_audio_b.volume = 0.5f;
        // The int overload of Range excludes the upper bound, so the track index is 0, 1 or 2.
        int rnd = UnityEngine.Random.Range(0, 3);
        music_switcher._Set_Music(rnd);
        #endregion ~~Music~~

        yield return new WaitForSeconds(2.5f);
        wind.GetComponent<Animation>().Play();

        StartCoroutine(Intro());

        yield return new WaitForSeconds(3f);

        for (int i = 0; i < menu.Length; i++)
        {
            if (menu[i] != null)
            {
                menu[i].SetActive(false);
            }
        }

        for (int i = 0; i < hidden.Length; i++)
        {
            if (hidden[i] != null)
            {
                hidden[i].SetActive(true);
            }
        }

        // Challenge runs hide play objects 4 and 7 after the loop above has just shown them, so
        // this must come after the loop.
        if (Game_Manager.chalenge_mode)
        {
            hidden[4].SetActive(false);
            hidden[7].SetActive(false);
        }

        g_manager._Start();
    }
    #endregion ~~~Start_Game~~~

    #region ~~~Continue~~~

    /// <summary>
    /// Resumes a run after game over. Menu and game-over objects are hidden and play objects shown,
    /// and music goes back from the game-over 0.15 to 0.5. Control passes to
    /// Game_Manager._Continue, and the continue counter is bumped for achievements.
    /// </summary>
    public void Continue()
    {
        for (int i = 0; i < menu.Length; i++)
        {
            if (menu[i] != null)
            {
                menu[i].SetActive(false);
            }
        }

        for (int i = 0; i < game_over.Length; i++)
        {
            game_over[i].SetActive(false);
        }

        for (int i = 0; i < hidden.Length; i++)
        {
            if (hidden[i] != null)
            {
                hidden[i].SetActive(true);
            }
        }

        _active = false;
        music_audio_a.pitch = 1f;
        music_audio_a.volume = 0.5f;
        music_audio_b.pitch = 1f;
        music_audio_b.volume = 0.5f;

        g_manager._Continue();
        i_move.Move(true);
        // The rain's animation is played and its sound stopped, closing the rain effect that
        // Show_Game_Over started.
        Rain_Game_Over.GetComponent<Animation>().Play();
        Rain_Game_Over.GetComponent<AudioSource>().Stop();

        #region ~~~_ADS_CONTINUE_CHECK_~~~
        Check_Achivements_Continue();
        #endregion ~~~_ADS_CONTINUE_CHECK_~~~

        
    }


    #endregion ~~~Continue~~~

    #region ~~~Replay_and_Back_To_Menu~~~

    /// <summary>
    /// Like Continue, but Game_Manager.Replay restarts the run, the background is reset through
    /// i_back, and no achievement is counted.
    /// </summary>
    public void Replay()
    {
        for (int i = 0; i < menu.Length; i++)
        {
            if (menu[i] != null)
            {
                menu[i].SetActive(false);
            }
        }

        for (int i = 0; i < game_over.Length; i++)
        {
            game_over[i].SetActive(false);
        }

        for (int i = 0; i < hidden.Length; i++)
        {
            if (hidden[i] != null)
            {
                hidden[i].SetActive(true);
            }
        }
        music_audio_a.pitch = 1f;
        music_audio_a.volume = 0.5f;
        music_audio_b.pitch = 1f;
        music_audio_b.volume = 0.5f;
        _active = false;
        g_manager.Replay();
        i_move.Move(true);
        i_back.RESET();

        Rain_Game_Over.GetComponent<Animation>().Play();
        Rain_Game_Over.GetComponent<AudioSource>().Stop();
    }

    /// <summary>
    /// Returns to the main menu. Menu objects are shown, play and game-over objects hidden, music
    /// stopped, the background reset, Game_Manager._Home called, the icons synced to the flags, and
    /// the buttons, headers, wind and title pieces restored.
    /// </summary>
    public void Show_MENU(float time)
    {
        for (int i = 0; i < menu.Length; i++)
        {
            if (menu[i] != null)
            {
                menu[i].SetActive(true);
            }
        }

        for (int i = 0; i < hidden.Length; i++)
        {
            if (hidden[i] != null)
            {
                hidden[i].SetActive(false);
            }
        }

        for (int i = 0; i < game_over.Length; i++)
        {
            game_over[i].SetActive(false);
        }

        music_switcher._Stop_Music();
        i_move.Move(false);
        i_back.RESET();
        g_manager._Home();

        Sound(sound_rend, sound_enabled, sound_disabled, false);
        Music(music_rend, music_enabled, music_disabled, false);

        el_a_m.transform.localPosition = new Vector3(-0.92f, -5.89f, 0f);
        el_b_m.transform.localPosition = new Vector3(0.92f, -5.89f, 0f);

        // Stopping before starting keeps a single Floating loop even when the menu is shown again.
        StopCoroutine("Floating");
        StartCoroutine("Floating");

        // Skipped on the first call, made from the splash, because only Remover moves these
        // buttons and it has not run yet. Later calls tween them back over the given time.
        if (game_start_index > 0)
        {
            iTween.MoveTo(buttons[3].gameObject, iTween.Hash("position", button_3_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
            iTween.MoveTo(buttons[4].gameObject, iTween.Hash("position", button_4_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
            iTween.MoveTo(buttons[5].gameObject, iTween.Hash("position", button_5_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
            iTween.MoveTo(buttons[1].gameObject, iTween.Hash("position", button_1_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
            iTween.MoveTo(buttons[2].gameObject, iTween.Hash("position", button_2_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        }
        game_start_index++;
        _alpha = 1f;
        Header.color = new Color(1f, 1f, 1f, 1f);
        Level_Header.color = new Color(1f, 1f, 1f, 0f);
        // Every button in the array is made opaque, including button 0, which Fade dims but no
        // tween moves.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        }

        wind.emissionRate = 10;
        wind.GetComponent<AudioSource>().volume = 1;
        wind.startColor = new Color(1f, 1f, 1f, 1f);
        wind.enableEmission = true;

        // The rain is closed only if it is still emitting, which is left that way by a game over.
        if (Rain_Game_Over.enableEmission)
        {
            Rain_Game_Over.GetComponent<Animation>().Play();
            Rain_Game_Over.GetComponent<AudioSource>().Stop();

        }

        menu[2].transform.localPosition = new Vector3(-0.95f, 2f, 0f);
        menu[3].transform.localPosition = new Vector3(0.95f, 2f, 0f);
    }

    #endregion ~~~Replay_and_Back_To_Menu~~~

    #region ~~~GameOver~~~

    /// <summary>
    /// Game-over sequence. It ducks the music to 0.15, plays the hit sound at low pitch and shakes
    /// the camera object. After time seconds it starts heavy rain and hides the play objects. Half
    /// a second later it shows the game-over panel and re-enables taps, then runs the ad and
    /// rate-prompt checks.
    /// </summary>
    public IEnumerator Show_Game_Over(float time)
    {
        music_audio_a.volume = 0.15f;
        music_audio_b.volume = 0.15f;

        sound_audio.pitch = 0.7f;
        sound_audio.volume = 1f;
        sound_audio.clip = clips[3];
        sound_audio.Play();

        iTween.ShakePosition(this.gameObject, new Vector3(0.2f, 0.2f), 0.5f);

        yield return new WaitForSeconds(time);
        Rain_Game_Over.emissionRate = 300;
        Rain_Game_Over.enableEmission = true;
        Rain_Game_Over.playbackSpeed = 0.25f;
        Rain_Game_Over.GetComponent<AudioSource>().Play();
        // Rain_Speed takes the playback speed from 0.7 to 1 over 2 s; its first update replaces
        // the 0.25 set just above.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.7f, "to", 1f, "onupdate", "Rain_Speed", "time", 2f, "easetype", iTween.EaseType.linear));

        for (int i = 0; i < hidden.Length; i++)
        {
            if (hidden[i] != null)
            {
                hidden[i].SetActive(false);
            }
        }
        

        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < game_over.Length; i++)
        {
            game_over[i].SetActive(true);
        }

        g_manager.fade_screen.gameObject.SetActive(true);
        g_manager.fade_screen.color = new Color(1f, 1f, 1f, 0.2f);
        g_manager.Update_Text();
        // Taps come back only after the game-over panel is active, so continue and replay cannot
        // be pressed before they exist.
        _active = true;
        i_move.Move(false);


        // GetInt returns 0 for a missing key, so interstitials are counted only once something has
        // stored 1 under "ads". A no-ads purchase or restore sets it back to 0.
        if (PlayerPrefs.GetInt("ads") == 1)
        {
            CHECK_Game_Over_ADS();    
        }

        // The rate prompt is considered only when "rate_us" holds 1; otherwise play time is not
        // even added up.
        if (PlayerPrefs.GetInt("rate_us") == 1)
        {
            Rate_Us();
        }
    }

    #endregion ~~~GameOver~~~

    #region ~~~Welcome~~~

    /// <summary>
    /// Start-up splash. Taps are enabled but ADS_mode blocks them for the first 7 s (1 + 0.5 + 3.5
    /// + 2). Over that time it builds the level background, finds its interfaces, shows the menu,
    /// plays the intro sound, hides the shop and starts the ad library, and then billing starts a
    /// second later.
    /// </summary>
    private IEnumerator Hide_Splash()
    {
        _active = true;
        ADS_mode = true;
        yield return new WaitForSeconds(1f);
        // Get_Back must run before Show_MENU, because Show_MENU calls Move and RESET through the
        // references it fills.
        lvl_manager.Create_Level_Back();
        Get_Back();
        Show_MENU(0.8f);
        yield return new WaitForSeconds(0.5f);
        sound_audio.pitch = 1f;
        sound_audio.volume = 0.8f;
        sound_audio.clip = clips[4];
        sound_audio.Play();
        yield return new WaitForSeconds(3.5f);
        shop.gameObject.SetActive(false);
        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        yield return new WaitForSeconds(2f);
        ADS_mode = false;

        if (PlayerPrefs.GetInt("MODERATE") == 1)
        {
            Destroy(unlocked_info.gameObject, 0.5f);
        }

        // Sign-in is started with an empty callback, so nothing here depends on whether it
        // succeeds.
        Social.localUser.Authenticate((bool success) =>
        {
        });




        yield return new WaitForSeconds(1f);
        Unibiller.Initialise();
    }

    #endregion ~~~Welcome~~~

    #region ~~~GET_RIGID_COMS~~~

    /// <summary>
    /// Finds the object named exactly "__*BackGround*__", takes the first MonoBehaviour on its
    /// first child, and views it as both I_Move and I_Back. That component must implement both
    /// interfaces, or the calls below fail on a null reference.
    /// </summary>
    public void Get_Back()
    {
        MonoBehaviour mbBackGround = GameObject.Find("__*BackGround*__").transform.GetChild(0).GetComponent<MonoBehaviour>();
        
        i_move = mbBackGround as I_Move;
        i_back = mbBackGround as I_Back;

        i_back.RESET();
        i_move.Move(false);
    }

    #endregion ~~~GET_RIGID_COMS~~~

    #region Plasma_glow_effect

    /// <summary>
    /// Turns an iTween value from 0 to 2 into a rise and fall. Example: 0.5 gives alpha 0.5, 1
    /// gives full red, 1.5 folds back to 0.5, and 2 gives 0.
    /// </summary>
    private void plasma_glow_fade(float var)
    {
        if (var > 1f)
        {
            var = 2f - var;

        }
        plasma_glow.color = new Color(1f, 0f, 0f, var);
    }
    #endregion

    #region Rain_Effect
    /// <summary>
    /// Per-frame iTween callback that sets the rain's playback speed.
    /// </summary>
    private void Rain_Speed(float var)
    {
        Rain_Game_Over.playbackSpeed = var;

    }

    #endregion Rain_Effect

    #region ~~~~Google Play ~~~~
    /// <summary>
    /// Posts the best score, or the last score when high is false, to the leaderboard. The
    /// high-score achievements are then checked against the best score in either case.
    /// </summary>
    public void Set_LeaderBoard(bool high = true)
    {
        string id = "YOUR_LEADERBOARD_ID";
        if (high)
        {
            Social.ReportScore(Game_Manager.best_score, id, (bool success) => {
            });
            
        }
        else
        {
            Social.ReportScore(Game_Manager.last_score, id, (bool success) => {
            });
        }
        Check_Achivements_HighScore(Game_Manager.best_score);
    }

    /// <summary>
    /// Toggles the leaderboard and achievement buttons, scaling them to 0.8 to open or 0 to close,
    /// with the second button following 0.1 s later. If they are still open after 6 s it runs
    /// itself again, which closes them.
    /// </summary>
    public IEnumerator GameService()
    {
        is_buttons_opened = !is_buttons_opened;
        if (is_buttons_opened)
        {
            iTween.ScaleTo(leader_tr.gameObject, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 1f), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            iTween.ScaleTo(leader_tr.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInExpo));
        }

        yield return new WaitForSeconds(0.1f);

        if (is_buttons_opened)
        {
            iTween.ScaleTo(achive_tr.gameObject, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 1f), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            iTween.ScaleTo(achive_tr.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInExpo));
        } 

        yield return new WaitForSeconds(6f);

        if(is_buttons_opened)
        {
            StartCoroutine("GameService");
        }
        
        
    }

    /// <summary>
    /// Starts sign-in when needed but does not wait for it before asking for the leaderboard UI.
    /// </summary>
    public void LeaderBoard()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
            });
        }
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    /// <summary>
    /// Same sign-in pattern as LeaderBoard, then asks for the achievements UI.
    /// </summary>
    public void Achivement()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
            });
        }
        Social.ShowAchievementsUI();
    }

    #region ~~~~Achivements~~~~

    //*Continue => 10 - 30 - 50 - 100
    //*Highscore => 30 - 100 - 200 - 400

    //*Train -> unlock == 2
    //*Mill -> unlock == 2
    //*RifeBlader -> unlock == 2
    //*Rop -> unlock == 2
    //*Jelly -> unlock == 2
    
    //*Elem_pack_m1 le m7 fr_w_rain == 6{ m1=1 m2=1 m3=1 m4=1 m5=1 m6=1}
    //*Elem_pack_m7 le m8 fr_w_rain == 3{ m7=1 m8=1 m9=1}
    //*Terrif -> 1
    //*Nightmare -> 1

    public void Check_Achivements_HighScore(int high_score)
    {
        //Achivement -> Skillful player
        if (high_score >= 30 && PlayerPrefs.GetInt("highscore_30") == 0)
        {
            // Each threshold is checked on its own, so a best score jumping from 0 to 250 reports
            // the 30, 100 and 200 achievements in one call. A PlayerPrefs flag per threshold stops
            // repeat reports, and progress 100.0 marks each one complete.
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_HIGHSCORE_30", 100.0, (bool success) =>
            {
            });
            PlayerPrefs.SetInt("highscore_30", 1);
        }

        //Achivement -> Good One
        if (high_score >= 100 && PlayerPrefs.GetInt("highscore_100") == 0)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_HIGHSCORE_100", 100.0, (bool success) =>
            {
            });
            PlayerPrefs.SetInt("highscore_100", 1);
        }

        //Achivement -> Great One
        if(high_score >= 200 && PlayerPrefs.GetInt("highscore_200") == 0)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_HIGHSCORE_200", 100.0, (bool success) =>
            {
            });
            PlayerPrefs.SetInt("highscore_200", 1);
        }

        //Achivement -> Galactic Hero
        if (high_score >= 400 && PlayerPrefs.GetInt("highscore_400") == 0)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_HIGHSCORE_400", 100.0, (bool success) =>
            {
            });
            PlayerPrefs.SetInt("highscore_400", 1);
        }
    }

    public void Check_Achivements_Continue()
    {
        // Uses the count before this continue is added. Example: with 10 stored, the eleventh
        // continue reports the 10 achievement and stores 11; with 9 stored nothing is reported and
        // 10 is stored.
        int continue_holder = PlayerPrefs.GetInt("continue_used");

        //Achivement -> Infinate Cycle
        if (continue_holder >= 10 && continue_holder < 30)
        {
            if (PlayerPrefs.GetInt("continue_10") == 0)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CONTINUE_10", 100.0, (bool success) =>
                {
                });
                PlayerPrefs.SetInt("continue_10", 1);
            }

        }
        //Acievement -> Strong Legs
        else if (continue_holder >= 30 && continue_holder < 50)
        {
            if (PlayerPrefs.GetInt("continue_30") == 0)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CONTINUE_30", 100.0, (bool success) =>
                {
                });
                PlayerPrefs.SetInt("continue_30", 1);
            }
        }

        //Achivement -> Killer Instead
        else if (continue_holder >= 50 && continue_holder < 100)
        {
            if (PlayerPrefs.GetInt("continue_50") == 0)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CONTINUE_50", 100.0, (bool success) =>
                {
                });
                PlayerPrefs.SetInt("continue_50", 1);
            }
        }

        //Achivement -> Lever Of Time
        else if (continue_holder >= 100)
        {
            if (PlayerPrefs.GetInt("continue_100") == 0)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CONTINUE_100", 100.0, (bool success) =>
                {
                });
                PlayerPrefs.SetInt("continue_100", 1);
            }
        }
        // The else-if bands mean at most one continue achievement is considered per call, but
        // since the count rises by one each time every band is passed through.
        continue_holder++;
        PlayerPrefs.SetInt("continue_used", continue_holder);
    }

    public void Check_Achivements_Levels()
    {
        // Each unlock key holds 1 when newly unlocked and is moved to 2 once reported, so each
        // achievement is sent once. The RifeBlader achievement reads the "Dark_unlock" key.
        int train_unlocked = PlayerPrefs.GetInt("Train_unlock");
        int mill_unlocked = PlayerPrefs.GetInt("Mill_unlock");
        int rife_unlocked = PlayerPrefs.GetInt("Dark_unlock");
        int rop_unlocked = PlayerPrefs.GetInt("Rop_unlock");
        int jelly_unlocked = PlayerPrefs.GetInt("Jelly_unlock");

        //Achivement -> Train Unlocked
        if (train_unlocked == 1)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_TRAIN", 100.0, (bool success) =>
            {
            });

            PlayerPrefs.SetInt("Train_unlock", 2);
        }

        //Achivement -> Mill Unlocked
        if (mill_unlocked == 1)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_MILL", 100.0, (bool success) =>
            {
            });

            PlayerPrefs.SetInt("Mill_unlock", 2);
        }

        //Achivement -> RifeBlader Unlocked
        if (rife_unlocked == 1)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_RIFEBLADER", 100.0, (bool success) =>
            {
            });

            PlayerPrefs.SetInt("Dark_unlock", 2);
        }

        //Achivement -> Rop Unlocked
        if (rop_unlocked == 1)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_ROP", 100.0, (bool success) =>
            {
            });

            PlayerPrefs.SetInt("Rop_unlock", 2);
        }

        //Achivement -> Jelly Unlocked
        if (jelly_unlocked == 1)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_JELLY", 100.0, (bool success) =>
            {
            });

            PlayerPrefs.SetInt("Jelly_unlock", 2);
        }
    }

    /// <summary>
    /// Two one-time achievements: one for keys m1 to m6 all being 1, another for m7 to m9 all being
    /// 1. Each has its own PlayerPrefs flag so it is reported once.
    /// </summary>
    public void Check_Achivements_Elem_Packs()
    {
        int pack_1 = PlayerPrefs.GetInt("m1");
        int pack_2 = PlayerPrefs.GetInt("m2");
        int pack_3 = PlayerPrefs.GetInt("m3");
        int pack_4 = PlayerPrefs.GetInt("m4");
        int pack_5 = PlayerPrefs.GetInt("m5");
        int pack_6 = PlayerPrefs.GetInt("m6");
        int pack_7 = PlayerPrefs.GetInt("m7");
        int pack_8 = PlayerPrefs.GetInt("m8");
        int pack_9 = PlayerPrefs.GetInt("m9");

        //Achivement ->  Complete the elements
        if (PlayerPrefs.GetInt("elems") == 0)
        {
            if (pack_1 == 1 && pack_2 == 1 && pack_3 == 1 && pack_4 == 1 && pack_5 == 1 && pack_6 == 1)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_ELEMENTS", 100.0, (bool success) =>
                {
                });
                PlayerPrefs.SetInt("elems", 1);
            }
        }

        //Achivement -> Master of elements
        if (PlayerPrefs.GetInt("special_elems") == 0)
        {
            if (pack_7 == 1 && pack_8 == 1 && pack_9 == 1)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SPECIAL_ELEMENTS", 100.0, (bool success) =>
                {
                });
                PlayerPrefs.SetInt("special_elems", 1);
            }
        }
    }

    /// <summary>
    /// Reports each mode achievement once, when its mode key holds 1 and its own reported flag is
    /// still 0.
    /// </summary>
    public void Check_Achivements_Modes()
    {
        int terrif = PlayerPrefs.GetInt("TERRIFYING");
        int nightmare = PlayerPrefs.GetInt("NIGHTMARE");

        //Achivement -> Terrif Unlocked
        if (PlayerPrefs.GetInt("Terrif_Unlocked") == 0)
        {
            if (terrif == 1)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_TERRIFYING", 100.0, (bool success) =>
                {
                });

                PlayerPrefs.SetInt("Terrif_Unlocked", 1);
            }
        }

        //Achivement -> Nightmare Unlocked
        if (PlayerPrefs.GetInt("Night_Unlocked") == 0)
        {
            if (nightmare == 1)
            {
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_NIGHTMARE", 100.0, (bool success) =>
                {
                });

                PlayerPrefs.SetInt("Night_Unlocked", 1);
            }
        }

    }
    #endregion ~~~~Achivements~~~~
    #endregion ~~~~Google Play ~~~~

    #region ~~~~Facebook~~~~

    /// <summary>
    /// Initialises the SDK first if needed, then in either case activates the app and logs in with
    /// the three read permissions, with AuthCallback continuing the flow.
    /// </summary>
    private void FB_Share()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            List<string> permission = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(permission, AuthCallback);
        }
        else
        {
            FB.Init(delegate
            {
                FB.ActivateApp();
                List<string> permission = new List<string>() { "public_profile", "email", "user_friends" };
                FB.LogInWithReadPermissions(permission, AuthCallback);
            });
        }
    }

    /// <summary>
    /// The share dialog opens only when the SDK reports a logged-in user after login; a cancelled
    /// or failed login just ends here.
    /// </summary>
    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {

            FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=com.ixrarix.twist"), "Play Twist", "I'm trying to beat the highscore, join me!", new Uri("http://s25.postimg.org/8qgaznr97/icon_180.png"), ShareCallback);
        }
    }

    private void ShareCallback(IShareResult result)
    {}
    #endregion ~~~~Facebook~~~~

    #region ~~~~InAPP~~~~

    /// <summary>
    /// No-ads pop-up prefab. Close_Ads finds its instance by the name "ADS(Clone)", so the prefab
    /// has to be named ADS.
    /// </summary>
    public GameObject ads_pref;
    /// <summary>
    /// Opens the no-ads pop-up and switches Update to its button set until Close_Ads runs.
    /// </summary>
    public void No_Ads()
    {
        GameObject go = Instantiate(ads_pref);
        Pop_UP_mode = true;
    }

    /// <summary>
    /// Starts the no-ads purchase and closes the pop-up 0.2 s later without waiting for the result;
    /// onPurchased handles the outcome.
    /// </summary>
    public void Disable_Ads()
    {
        Unibiller.initiatePurchase("noads_01");
        StartCoroutine(Close_Ads());
    }

    /// <summary>
    /// Asks the store to restore purchases and closes the pop-up; onTransactionsRestored applies
    /// the result.
    /// </summary>
    public void Restore()
    {
        Unibiller.restoreTransactions();
        StartCoroutine(Close_Ads());
    }

    public IEnumerator Close_Ads()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(GameObject.Find("ADS(Clone)"));
        Pop_UP_mode = false;
    }

    /// <summary>
    /// Only starts the purchase. The 50 plasma is added in onPurchased once the store confirms, as
    /// for the other three packs.
    /// </summary>
    public void Buy_50_Plasma()
    {
        Unibiller.initiatePurchase("plasma_1");
    }

    public void Buy_150_Plasma()
    {
        Unibiller.initiatePurchase("plasma_2");
    }

    public void Buy_450_Plasma()
    {
        Unibiller.initiatePurchase("plasma_3");
    }

    public void Buy_1800_Plasma()
    {
        Unibiller.initiatePurchase("plasma_4");
    }

    #region unibillMethods
    /// <summary>
    /// Logs the billing state and, unless it is a critical error, one line per item available to
    /// buy.
    /// </summary>
    void onBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);
        if (state != UnibillState.CRITICAL_ERROR)
        {
            Debug.Log("Available items:");
            foreach (PurchasableItem p in Unibiller.AllPurchasableItems)
            {
                if (p.AvailableToPurchase)
                {
                    Debug.Log(string.Join(" - ", new[]
						{
							p.localizedTitle,
							p.localizedDescription,
							p.isoCurrencySymbol,
							p.priceInLocalCurrency.ToString(),
							p.localizedPriceString
						}));
                }
            }
        }
    }

    /// <summary>
    /// A failed restore changes nothing. A successful one turns interstitials off if the no-ads
    /// item has any recorded purchase.
    /// </summary>
    void onTransactionsRestored(bool success)
    {
        if (!success)
        {
            return;
        }
        if (Unibiller.GetPurchaseCount("noads_01") != 0)
        {
            PlayerPrefs.SetInt("ads", 0);
        }
            
    }

    /// <summary>
    /// Maps each purchased item id to its effect: noads_01 turns ads off, and plasma_1 to plasma_4
    /// add 50, 150, 450 and 1800 plasma, refreshing the counter each time.
    /// </summary>
    void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);

        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        if (e.PurchasedItem.Id == "noads_01")
        {
            PlayerPrefs.SetInt("ads", 0);
        }

        if (e.PurchasedItem.Id == "plasma_1")
        {
            Game_Manager.plasma += 50;
            g_manager.Update_Text();
        }

        if (e.PurchasedItem.Id == "plasma_2")
        {
            Game_Manager.plasma += 150;
            g_manager.Update_Text();
        }

        if (e.PurchasedItem.Id == "plasma_3")
        {
            Game_Manager.plasma += 450 ;
            g_manager.Update_Text();
        }

        if (e.PurchasedItem.Id == "plasma_4")
        {
            Game_Manager.plasma += 1800;
            g_manager.Update_Text();
        }


    }

    void onDeferred(PurchasableItem item)
    {
        Debug.Log("Purchase deferred blud: " + item.Id);
    }

    void onFailed(PurchaseFailedEvent e)
    {
        Debug.Log("Purchase failed: " + e.PurchasedItem.Id);
        Debug.Log(e.Reason);
    }
    #endregion unibillMethods

    #region ~~ADS~~

    /// <summary>
    /// Ad pacing counters; Awake sets the maximums to 3 for game over and 2 for pause and the
    /// counts to zero.
    /// </summary>
    int max_game_over_ads;
    int max_pause_ads;
    int current_game_over_ads;
    int current_pause_ads;

    /// <summary>
    /// Counts game overs and shows an interstitial on every third. Example: counts 1 and 2 show
    /// nothing, and 3 shows one and resets to 0.
    /// </summary>
    public void CHECK_Game_Over_ADS()
    {
        current_game_over_ads++;
        if (current_game_over_ads == max_game_over_ads)
        {
            HZInterstitialAd.Show();
            current_game_over_ads = 0;
        }
    }

     /// <summary>
     /// Same pacing for pauses, showing an interstitial on every second call.
     /// </summary>
     public void CHECK_Pause_ADS()
    {
        current_pause_ads++;
        if (current_pause_ads == max_pause_ads)
        {
            HZInterstitialAd.Show();
            current_pause_ads = 0;
        }
    }

    #endregion ~~ADS~~

    #endregion ~~~~InApp~~~~

}
