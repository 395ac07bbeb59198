/*
 * Debug harness for manual checks in the running game. Start resolves the GameDefManager and the
 * context dispatcher through StrangeIocUtils. It hooks the mission-test action to a button built
 * at runtime under Canvas, to the assigned TestMissionButton, or to both. OnGUI redraws a column
 * of immediate-mode buttons every frame, each firing one probe: environment lookups, the SDK login
 * report, a delayed log, settings events, localized strings and BeanUtils copies. GSLogReportTests
 * is not assigned here and must be set before its button is pressed.
 */
using System;
using System.Text;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public class GameDefManagerTest : MonoBehaviour
{


    public GameObject Canvas;
    public Button TestMissionButton;
    
    GameDefManager gameDefManager;
    IEventDispatcher eventDispatcher;
    public GSLogReportTests GSLogReportTests { get; set; }
    // Start is called before the first frame update
    public void Start()
    {
        var main = GameObject.FindWithTag("MainCamera");
        gameDefManager = StrangeIocUtils.GetInstance<GameDefManager>();
        // Resolved under CONTEXT_DISPATCHER, the same key GSLogReportTests injects, so events sent
        // here go to the context-wide dispatcher.
        eventDispatcher = StrangeIocUtils.GetInstance<IEventDispatcher>(ContextKeys.CONTEXT_DISPATCHER);
        if (Canvas != null)
        {
            var buttonObject = new GameObject("TestMissionButton", typeof(Button), typeof(RectTransform), typeof(Image));
            buttonObject.GetComponent<RectTransform>().localScale=Vector3.one;
            buttonObject.transform.localScale=Vector3.one;
            buttonObject.transform.SetParent(Canvas.transform);
            Button button = buttonObject.GetComponent<Button>();
            // The label is a child named Text, made here since a new GameObject has no children.
            new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(buttonObject.transform);
            // Finds the child made on the line above by its name, Text.
            Text label = button.transform.Find("Text").GetComponent<Text>();
            label.text = "TestMission";
            button.onClick.AddListener(TestGetMissionStartBall);

        }
        // Independent of the Canvas branch, so when both are set, two buttons run the same action.
        if (TestMissionButton != null)
        {
            this.TestMissionButton.onClick.AddListener(TestGetMissionStartBall);
        }
    }

    void OnGUI()
    {
        // x stays at 100 because strideX is 0, and y grows by 60 before each button is drawn. The
        // first button sits at y 160 and the next at 220, leaving a 10 pixel gap under each 50
        // pixel tall button.
        int x = 100;
        int y = 100;
        int strideX = 0;
        int strideY = 60;
        int w = 150;
        int h = 50;
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "env"))
        {
            TestEnv();
        }
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "sdk"))
        {
            StrangeIocUtils.GetInstance<SdkManager>().ReportLogin();
        }
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "delay"))
        {
            Debug.Log("[test delay] delay start");
            // The callback runs later than the first log, so the gap between the two messages
            // shows the delay passed as the second argument.
            AsyncTaskUtils.Invoke(()=>
            {
                Debug.Log("[test delay] delay execute");
            },2);
        }
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "关卡-获取球尺寸"))
        {
            TestGetMissionStartBall();
        }
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "玩家等级"))
        {
            TestPlayerLevel();
        }
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "商店"))
        {
            TestShop();
        }
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "Test Ads Event"))
        {
            GSLogReportTests.TestAds();
        }
        // Its click result is ignored, but the increments in its Rect still push every later
        // button down one row.
        GUI.Button(new Rect(x += strideX, y += strideY, w, h), "Show Ads");
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "设置-获取选项列表"))
        {
            eventDispatcher.Dispatch(NotificationType.Setting_GetItemValuesReq);
        }

        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "设置-local-zhcn"))
        {
            // The payload is an object array of the setting type followed by the new value.
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[]
            {
                SettingItemType.SettingLocale,
                Locale.SIMPLIFIED_CHINESE
            });
        }
        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "设置-local-en"))
        {
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[]
            {
                SettingItemType.SettingLocale,
                Locale.ENGLISH
            });
        }


        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "设置-sound"))
        {
            // Random.Range with float bounds can return any value from 0 to 1 inclusive; it is
            // widened to double before being sent.
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[]
            {
                SettingItemType.SoundMusic,
                (double) Random.Range(0, 1.0f)
            });
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[]
            {
                SettingItemType.SoundEffect,
                (double) Random.Range(0, 1.0f)
            });
        }

        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "I18n"))
        {
            var accessor = StrangeIocUtils.GetInstance<MessageSourceAccessor>();
            var locales = new[]
            {
                Locale.SIMPLIFIED_CHINESE,
                Locale.TRADITIONAL_CHINESE,
                Locale.ENGLISH
            };
            var messages = new[]
            {
                R.strings.common_collect,
                R.strings.common_collect_ad,
            };
            // Each message is looked up under all three locales. SetLocale changes the current
            // locale, which is left at ENGLISH, the last entry, once the loop ends.
            foreach (var message in messages)
            {
                foreach (var locale in locales)
                {
                    LocaleContextHolder.SetLocale(locale);
                    var text = accessor.GetMessage(message);
                    Debug.Log($"[i18n] {locale} -- {message} -- {text}");
                }
            }
        }

        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "BeanUtils"))
        {
            var rawMission = new RawDefMission();
            rawMission.id = 66;
            rawMission.goalBallId = 88;
            var missionDef = new MissionDef();
            BeanUtils.CopyProperties(rawMission, missionDef, true);
            Debug.Log("[TEST] BeanUtils" + missionDef);
        }

        if (GUI.Button(new Rect(x += strideX, y += strideY, w, h), "BeanUtils2"))
        {
            // A parsed JsonData object, not a bean, is the copy source here, holding only an id of
            // 1.
            var json = JsonMapper.ToObject("{\"id\":1}");
            var missionDef = new MissionDef();
            BeanUtils.CopyProperties(json, missionDef, true);
            Debug.Log("[TEST] BeanUtils2" + missionDef);
        }
    }

    void TestEnv()
    {
        var propNames = new string[]
        {
            "app-name",
            "locale"
        };
        // Overwrites the active profiles that AppContext set with demo and debug, and does not
        // restore them, so later environment reads use these profiles.
        Mmo.Env.activeProfiles = new[] {"demo", "debug"};
        foreach (var propName in propNames)
        {
            Debug.LogFormat("[TEST] Env {0} = {1}", propName, Mmo.Env.Get(propName));
        }

        var props = Mmo.Env.GetProperties<ReYunProperties>();
        Debug.LogFormat("[TEST] properties {0}", props);
    }

    void onAdRewared()
    {
        Debug.Log("[TEST] onAdRewared");
    }

    void TestGetMissionStartBall()
    {
    }

    void TestShop()
    {
    }
    void TestPlayerLevel()
    {
        var exps = new int[] {-100,1,10,100,1000};
        var sb = new StringBuilder();
        for (var i = 0; i < exps.Length; i++)
        {
            var exp = exps[i];
        }
        Debug.Log(sb);
    }

}
