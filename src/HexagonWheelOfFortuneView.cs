/*
 * Runs a daily spin-wheel panel whose state lives in PlayerPrefs. Init finds the child objects,
 * fills the wheel slots from the turn-table definitions and reads three game options as strings.
 * It also resets the daily spin count when the stored day and month differ from today. ShowPage
 * and the end of each countdown call ChouJiangBtnControll, which sets the spin button to locked,
 * free (spins at once) or ad-gated. An ad-gated click raises WatchAd, which the mediator answers
 * with a rewarded ad followed by RotateWheel. RotateWheel spins for two seconds, then ShowEnd
 * eases onto the chosen slot, records the spin, flies reward icons, grants the reward and starts
 * the countdown coroutine.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class HexagonWheelOfFortuneView : Panel
{
    public enum Event
    {
        ShowPage,
        WatchAd,
    }


    System.TimeSpan timeLimit;
    /// <summary>
    /// PlayerPrefs keys: lastChouJiangTime holds the last free spin as Unix-epoch seconds,
    /// lastLogtInTime a day_month string, and ChouJiangCount the spins used since the last reset.
    /// </summary>
    const string lastChouJiangTime = "HexagonWheelOfFortuneView_LastChouJiangTime";
    const string lastLogtInTime = "HexagonWheelOfFortuneView_lastLogtinTime";
    const string ChouJiangCount = "HexagonWheelOfFortuneView_ChouJiangCount";
    const string FreeChouJiangTime = "HexagonWheelOfFortuneView_FreeChouJiangTime";
    public Transform choujiangBtn;
    GameDefManager gameDefManager;
    public Transform wheel;
    private System.Collections.Generic.List<TurnTableDef> ItemList;


    private static HexagonWheelOfFortuneView _instance;
    /// <summary>
    /// Lazily builds the panel from a Resources prefab, parents it under UIRoot at the origin with
    /// unit scale, and adds this component to it.
    /// </summary>
    public static HexagonWheelOfFortuneView Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject wheelObject = Instantiate(Resources.Load("Prefabs/Hexagon/WheelOfFortune", typeof(GameObject))) as GameObject;
                wheelObject.transform.SetParent(GameObject.Find("UIRoot").transform);
                wheelObject.transform.localPosition = Vector3.zero;
                wheelObject.transform.localScale = Vector3.one;
                _instance = wheelObject.AddComponent<HexagonWheelOfFortuneView>();
            }
            return _instance;
        }


    }

    /// <summary>
    /// Sets gm, gameDefManager, choujiangBtn and wheel, which the other methods use without null
    /// checks, so it must run before ShowPage's button setup.
    /// </summary>
    public void Init()
    {
        gm = StrangeIocUtils.GetInstance<GameManager>();
        gameDefManager = StrangeIocUtils.GetInstance<GameDefManager>();
        choujiangBtn = transform.Find("BG/Bottom/choujiang");
        wheel = transform.Find("BG/Center/wheel/wheel");
        transform.Find("BG/Up/exit").GetComponent<Button>().onClick.AddListener(HidePage);
        GetItemList();
        TimeLimitCheck();

        
    }

    /// <summary>
    /// Slot i of the wheel takes definition i, and slots past the end of the list are left as they
    /// are. Each slot is renamed to its definition id so ShowEnd can find the winning slot by name.
    /// Type picks the sprite; type 3 is drawn at 1.5 scale and type 4 gets a suffix after its
    /// number.
    /// </summary>
    void GetItemList()
    {
        ItemList = gameDefManager.GetAllTurnTableDefs();
        for (int i = 0; i < wheel.childCount; i++)
        {
            if(i + 1 > ItemList.Count)
            {
                break;
            }
            var tempChild = wheel.GetChild(i);
            tempChild.Find("sprite").GetComponent<Image>().sprite = ReturnSprite(ItemList[i].Type);
           tempChild.Find("sprite").GetComponent<Image>().SetNativeSize();

            if (ItemList[i].Type == 3)
            {
                tempChild.Find("sprite").localScale = new Vector3(1.5f, 1.5f, 1.5f);
            }

            tempChild.Find("Text").GetComponent<Text>().text = ItemList[i].Type == 4 ? ItemList[i].Number + "元" : ItemList[i].Number.ToString();
            tempChild.gameObject.name = ItemList[i].id.ToString();
        }

        // Kept as strings and parsed only when used: the countdown length in seconds, the daily
        // spin limit, and the free-spin cooldown in seconds.
        choujiangshijianjiange = gameDefManager.GetGameOptionString(2001);
        meirichoujiangcishu = gameDefManager.GetGameOptionString(2002);
        mianfeicishushuaxinjiange = gameDefManager.GetGameOptionString(2003);

    }

    GameManager gm;
    /// <summary>
    /// Re-runs Init when the login key is missing, which also recreates the PlayerPrefs entries
    /// through TimeLimitCheck. The panel moves to z -250 and to the last sibling so it draws above
    /// its siblings. HidePage undoes the camera and red-package changes made here.
    /// </summary>
    public void ShowPage()
    {
        if(!PlayerPrefs.HasKey(lastLogtInTime))
        {
            Init();
        }

        transform.localPosition = new Vector3(0, 0, -250);
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        ChouJiangBtnControll();

        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();

        gm.SetFlyingRedPackageScale(0);
    }
    //把游戏中上次登录时间记录下来,如果登录时间和上次不一样则重置今日可抽奖数量
    void TimeLimitCheck()
    {
        // The first run seeds the count to 0 and stores the date string. Later runs compare each
        // part as text: with 5_3 stored, 6 March gives day 6, which differs from 5, so the count
        // resets to 0 and 6_3 is stored.
        if(!PlayerPrefs.HasKey(lastLogtInTime))
        {
            PlayerPrefs.SetInt(ChouJiangCount, 0);
            PlayerPrefs.SetString(lastLogtInTime, DateTime.Now.Day + "_" + DateTime.Now.Month);
            PlayerPrefs.SetString(FreeChouJiangTime, "");
        }
        else
        {
            string lastloginTime = PlayerPrefs.GetString(lastLogtInTime);
            Debug.LogFormat("保存的上次登录时间为{0}", lastloginTime);
            var timeNow = DateTime.Now;

            // The value is written only as Day + "_" + Month in this method, so the split yields
            // both parts.
            string day = lastloginTime.Split('_')[0];
            string month = lastloginTime.Split('_')[1];

            if(day != timeNow.Day.ToString() || month != timeNow.Month.ToString())
            {
                Debug.Log("重置可抽奖次数");
                PlayerPrefs.SetInt(ChouJiangCount, 0);
                PlayerPrefs.SetString(lastLogtInTime, timeNow.Day + "_" + timeNow.Month);
            }

            
        }
    }
    //是否免费
    bool CheckFree()
    {
        int gameOption = int.Parse( mianfeicishushuaxinjiange);
        if(!PlayerPrefs.HasKey(lastChouJiangTime)) //还从来没抽过
        {
            
            return true;
        }
        // The stored value is the Unix-epoch seconds that ShowEnd saved after a free spin. The
        // difference is truncated and must be strictly greater than the option: with a 300 option
        // and 1000 stored, now 1300.9 gives 300 and is not free, while 1301 is.
        double lastTime = double.Parse(PlayerPrefs.GetString(lastChouJiangTime));
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
        double curTime = ts.TotalSeconds;
        double timeSpan = curTime - lastTime;
        Debug.LogFormat("旧的时间戳 {0}，新的时间戳{1}，差值{2},免费的时限{3}", lastTime, curTime, timeSpan, gameOption);
        if ((int)timeSpan > gameOption)
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Set on the free path of ChouJiangBtnControll and read by ShowEnd to decide whether to store
    /// the free-spin time; ShowEnd clears it after each spin.
    /// </summary>
    bool isFree;
    string choujiangshijianjiange;
    string meirichoujiangcishu;
    string mianfeicishushuaxinjiange;
    void ChouJiangBtnControll()
    {
        // Removing listeners first keeps at most one click handler on the button across repeated
        // calls from ShowPage and the countdown.
        choujiangBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        if(meirichoujiangcishu == null)
        {
            GetItemList();
        }
        
        // Spins are locked once the count reaches the daily limit, or is beyond it after the limit
        // was lowered.
        if(PlayerPrefs.HasKey(ChouJiangCount) && PlayerPrefs.GetInt(ChouJiangCount) >= int.Parse(meirichoujiangcishu))
        {
          
            // The locked state adds no listener, since all were removed above, so clicks do
            // nothing.
            choujiangBtn.GetComponent<Image>().enabled = false;
            choujiangBtn.transform.Find("gray").gameObject.SetActive(true);
            choujiangBtn.transform.Find("text").GetComponent<Text>().text = "抽 奖";
            choujiangBtn.transform.Find("text").localPosition = new Vector3(0, 15, 0);
            return;
        }
        // Both the free and the ad-gated path re-enable the Button that RotateWheel disabled; the
        // ad path spins only from the mediator's ad-completion callback.
        if (CheckFree())
        {
            isFree = true;
            ResetChouJiangBtn(true);
            choujiangBtn.GetComponent<Image>().enabled = true;
            choujiangBtn.GetComponent<Button>().enabled = true;
            choujiangBtn.GetComponent<Button>().onClick.AddListener(() => RotateWheel());
        }
        else
        {
            ResetChouJiangBtn(false);
            choujiangBtn.GetComponent<Image>().enabled = true;
            choujiangBtn.GetComponent<Button>().enabled = true;
            choujiangBtn.GetComponent<Button>().onClick.AddListener(() => {
                eventDispatcher.Dispatch(Event.WatchAd);
            });

        }
    }
    /// <summary>
    /// The video icon shows on the ad-gated button, and in that case the label shifts 40 units
    /// right to sit beside it.
    /// </summary>
    void ResetChouJiangBtn(bool isFree = false)
    {
        choujiangBtn.GetComponent<Image>().enabled = true;
        choujiangBtn.transform.Find("gray").gameObject.SetActive(false);
        choujiangBtn.transform.Find("text").GetComponent<Text>().text = "抽 奖";
        choujiangBtn.transform.Find("video").gameObject.SetActive(!isFree);
        choujiangBtn.transform.Find("text").transform.localPosition = isFree ? new Vector3(0, 15, 0): new Vector3(40, 15, 0);
    }

    /// <summary>
    /// Reverses the camera effect and red-package scale set by ShowPage before hiding the panel.
    /// </summary>
    private void HidePage()
    {
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
        gm.SetFlyingRedPackageScale(1);
        transform.gameObject.SetActive(false);
        StopCoroutine(ChouJiangBtnTimeLimit());
    }
    //旋转轮盘
    DG.Tweening.Tweener rotateDG;
    /// <summary>
    /// The result is drawn before the animation starts. The loop tween turns the wheel -360° per
    /// second for two incremental loops, which fills the two seconds ShowEnd waits. The panel's
    /// first child's Button is also disabled here; ChouJiangBtnTimeLimit re-enables it.
    /// </summary>
    public void RotateWheel()
    {
        //抽奖完毕后不能点击按钮
        choujiangBtn.GetComponent<Button>().enabled = false;
        transform.GetChild(0).GetComponent<Button>().enabled = false;  
        int endItemId = gameDefManager.GetRandomTurnTableId();
        Debug.LogFormat("本次转盘结果为{0}", endItemId);


        rotateDG = wheel.DOLocalRotate(new Vector3(0, 0, wheel.transform.localEulerAngles.z - 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(2, LoopType.Incremental);
        StartCoroutine(ShowEnd(endItemId));
    }

    //旋转轮盘并展示结果
    IEnumerator ShowEnd(int endItemId)
    {

     
        // Matches the two one-second loops started in RotateWheel.
        yield return new WaitForSeconds(2);
        float z = 0;
        // Slots sit 60° apart and slot 1 ends at -360, so id 3 gives -360 + 2 × 60 = -240.
        z = -360 + (endItemId - 1) * 60;
        Debug.LogFormat("转盘结束时z轴旋转角度为{0}, 当前角度为,{1}", z, wheel.transform.localEulerAngles.z);
        if(rotateDG != null)
        {
            rotateDG.Kill(false);
        }
        // The final tween lasts returnItemAngle plus one second, so id 1 takes 2 s and id 6 about
        // 1.17 s.
        wheel.DOLocalRotate(new Vector3(0, 0, z), returnItemAngle(endItemId) + 1, RotateMode.FastBeyond360).OnComplete(delegate ()
        {
            // The spin is counted when the wheel stops, before the reward animation;
            // ChouJiangBtnControll compares this count with the daily limit.
            int count = PlayerPrefs.GetInt(ChouJiangCount);
            count++;
            PlayerPrefs.SetInt(ChouJiangCount, count);

            //免费抽奖记录时间    
            if (isFree)
            {
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
                PlayerPrefs.SetString(lastChouJiangTime, ts.TotalSeconds.ToString());
                Debug.LogFormat("保存的免费抽奖时间戳为{0}", ts.TotalSeconds.ToString());

            }

            // Finds the winning slot by the id name set in GetItemList; its sprite is cloned so
            // the original stays on the wheel.
            var tempChild = wheel.transform.Find(endItemId.ToString()).Find("sprite");
            GameObject tempItemPrefab = Instantiate(tempChild.gameObject);
            tempItemPrefab.transform.SetParent(wheel);
            tempItemPrefab.transform.position = tempChild.position;

            Vector3 targetPos = GameObject.Find("UIRoot").transform.Find("HexagonGamePanel/TopRight/CoinGroup").transform.Find("CoinImage").transform.position;

            // flyCount is how many icons fly, the original plus flyCount-1 copies. Hammer and swap
            // rewards fly off to (0,1000) rather than the coin counter.
            int flyCount = 1;
            switch (endItemId)
            {
                case 3:
                case 5:
                    flyCount = 10;
                    break;
                case 2:
                    targetPos = new Vector3(0, 1000, 0);
                    flyCount = 3;
                    break;
                case 6:
                    targetPos = new Vector3(0, 1000, 0);
                    flyCount = 5;
                    break;
                default:
                    break;

            }
                // Each extra icon first jumps to a random offset of -100 to 99 units in x and y
                // over 0.3 s. It then shrinks, flies to the target in 0.8 to 1.2 s and is
                // destroyed on arrival.
                for (int i = 0; i < flyCount -1; i++)
                {

                    GameObject icon = Instantiate(tempChild.gameObject);
                    icon.transform.SetParent(wheel);
                    icon.transform.position = tempChild.position;
                    icon.transform.DOLocalMove(new Vector3(icon.transform.localPosition.x + UnityEngine.Random.Range(-100, 100), icon.transform.localPosition.y + UnityEngine.Random.Range(-100, 100), icon.transform.localPosition.z), 0.3f).OnComplete(() => {
                        icon.transform.DOScale(0.5f, 1f);
                        icon.transform.DOMove(targetPos, UnityEngine.Random.Range(0.8f, 1.2f)).OnComplete(() => {
                            Destroy(icon);
                        });
                    });
                }

         
            tempItemPrefab.transform.DOScale(0.5f, 1f);
            // The reward is granted when the main clone arrives. Ids 3 and 5 add coins with a
            // sound, 2 adds hammers and 6 adds change items, each taking the Number of the
            // definition with that id; other ids grant nothing here. The countdown then starts.
            tempItemPrefab.transform.DOMove(targetPos, 1f).OnComplete(delegate ()
                {
                    Destroy(tempItemPrefab);

                switch (endItemId)
                {

                    case 3:
                    case 5:
                        StrangeIocUtils.GetInstance<HexagonPlayerManager>().AddCoin((int)ItemList.Where(n => n.id == endItemId).FirstOrDefault().Number);
                        AudioPlayer.Instance.PlayAudio(AudioClipName.Reward);
                        break;
                    case 2:
                        StrangeIocUtils.GetInstance<HexagonPlayerManager>().AddHammer((int)ItemList.Where(n => n.id == endItemId).FirstOrDefault().Number);
                        break;
                    case 6:
                        StrangeIocUtils.GetInstance<HexagonPlayerManager>().AddChangeItem((int)ItemList.Where(n => n.id == endItemId).FirstOrDefault().Number);
                        break;
                    default:
                        break;
                }

                //抽奖重置倒计时
                StartCoroutine(ChouJiangBtnTimeLimit());
                });
           
         // Runs right after the animations are scheduled, so a free spin's flag does not carry
         // into the next spin.
         isFree = false;

        });
     
    }


    /// <summary>
    /// Returns (7 - id) / 6 for ids 1 to 6 (id 4 gives 0.5) and 0 for any other id; ShowEnd adds it
    /// to the final tween's duration in seconds.
    /// </summary>
    float returnItemAngle(int itemId)
    {
        switch(itemId)
        {
            case 1:
                return 1;
            case 2:
                return (float)0.83333333333333333;
            case 3:
                return (float)0.66666666666666667;
            case 4:
                return (float)0.5;
            case 5:
                return (float)0.33333333333333333;
            case 6:
                return (float)0.16666666666666667;
            default:
                return 0;
        }

    }

    /// <summary>
    /// Counts down choujiangshijianjiange seconds on the button, so 125 shows 02 ：05 first, then 02
    /// ：04. When the count ends, the button goes back to ChouJiangBtnControll, which decides its
    /// new state.
    /// </summary>
    IEnumerator ChouJiangBtnTimeLimit()
    {
        
        int daojishi = int.Parse(choujiangshijianjiange);
        transform.GetChild(0).GetComponent<Button>().enabled = true;
        choujiangBtn.transform.Find("gray").gameObject.SetActive(true);
        choujiangBtn.transform.Find("video").gameObject.SetActive(false);
        for (int i = 0; i < daojishi; i++)
        {
            // Minutes and seconds, two digits each.
            choujiangBtn.transform.Find("text").GetComponent<Text>().text = ((daojishi - i) / 60).ToString("00") + " ：" + ((daojishi - i) % 60).ToString("00");
            choujiangBtn.transform.Find("text").localPosition = new Vector3(0, 15, 0);
            yield return new WaitForSeconds(1);
        }
        ChouJiangBtnControll();
    }

    /// <summary>
    /// Maps a definition Type of 1 to 4 to a sprite under Resources HexagonWheel/; any other type
    /// returns null, leaving that slot's Image without a sprite.
    /// </summary>
    Sprite ReturnSprite(int itemPicID)
    {
        string path = "HexagonWheel/";
        switch (itemPicID)
        {
            case 1:
                {
                    path += "hammer";
                    break;
                }
            case 2:
                {
                    path += "change";
                    break;
                }
            case 3:
                {
                    path += "coin";
                    break;
                }
            case 4:
                {
                    path += "redPackge";
                    break;
                }
            default:
                return null;
        }

        return Resources.Load(path, typeof(Sprite)) as Sprite;

    }


}
