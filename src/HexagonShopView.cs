/*
 * Runs a skin shop for the hexagon game. It shows skin cards in pages of up to six, sells a paid
 * random draw that unlocks one of the locked skins on the page shown, and plays an ad reward that
 * flies coins into the game's coin counter. Init finds the buttons and the game panel's
 * background, board and spawn-button transforms, then GetCache loads the selected skin, the draw
 * count and the price table. ShowShopPage rebuilds SkinItemList and the card grid from the
 * definitions. Ownership, the selected skin and the draw count are kept in PlayerPrefs under
 * HexagonShop_ keys, and cards are found by their skin-ID names or by child index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using AlvaVia;
using Random = UnityEngine.Random;
public class HexagonShopView : Panel
{
    private static HexagonShopView _instance;
    /// <summary>
    /// Created on first access from the Shop prefab under Resources, parented to the UIRoot object
    /// with zero position and unit scale. The component is added here but Init is not run, so its
    /// fields stay unset until Init is called.
    /// </summary>
    public static HexagonShopView Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject shopObject = GameObject.Instantiate(Resources.Load("Prefabs/Hexagon/Shop", typeof(GameObject))) as GameObject;
                shopObject.transform.SetParent(GameObject.Find("UIRoot").transform);
                shopObject.transform.localPosition = Vector3.zero;
                shopObject.transform.localScale = Vector3.one;
                _instance = shopObject.AddComponent<HexagonShopView>();
            }
            return _instance;
        }
    }
    public Button quitShop;

    public Button pageLeftBtn;
    public Button pageRightBtn;
    public Button choujiangBtn;

    public Button watchAdBtn;

    public GameObject item_Prefab;
    public Transform itemParent;

    public Text ChouJiangCostText;

    public Transform GameBG;
    public Transform GameTable;
    public Transform GameChangeBtn;


    /// <summary>
    /// Copy of the player's coin count, read again from HexagonPlayerManager before each check of
    /// whether a draw is affordable.
    /// </summary>
    public int AvatarCoinNumber;
    private List<ShopSkinItem> SkinItemList = new List<ShopSkinItem>();

    /// <summary>
    /// Price entries keyed by BuyCount, the 1-based number of a draw. A draw number with no entry
    /// gives the button no new price.
    /// </summary>
    private List<ShopPriceDef> ShopPrice;
    /// <summary>
    /// Coin reward for an ad, read from the game options. It is shown as "+N" text and parsed with
    /// int.Parse when coins are granted, so a non-numeric value throws there.
    /// </summary>
    private string watchADaddCoinCount;


    /// <summary>
    /// Card transform that shows the selected frame, or null when no card on the page shown is
    /// selected.
    /// </summary>
    public Transform totalSelectBG;
    /// <summary>
    /// ID of the applied skin. It defaults to 1001 on first run and is saved by HexagonBG(int) and
    /// ChouJiangIE.
    /// </summary>
    public int totalSelectID;


    /// <summary>
    /// Index one past the last card shown. It is 6 after ShowItemList when more than six items
    /// exist, and HideShopPage resets it to 0.
    /// </summary>
    public int ItemIndex;
    //当前用户已经发生抽奖的次数
    public int ChouJiangCount;
    public int CoinCost;
    /// <summary>
    /// World position of the game panel's coin image, where the ad-reward coins fly to.
    /// </summary>
    public Vector3 CoinEndPostion;
    private GameManager gm;
    /// <summary>
    /// WatchAd is dispatched by the ad button's listener in Init, which leaves playing the ad to
    /// whoever handles the event.
    /// </summary>
    public enum Event
    {
        WatchAd,
        ShowShop,
        ShowDefaultBG
    }

    /// <summary>
    /// Data for one card, rebuilt by GetItemList. alreadyHave means a HexagonShop_HaveSkinID_ key
    /// exists, weight holds the skin definition's Order, and isSelcted marks the skin that equals
    /// totalSelectID.
    /// </summary>
    public class ShopSkinItem
    {
        public int skinID;
        public bool isSelcted;
        public Sprite skin_Sprite;
        public float weight;
        public bool alreadyHave;
    }

    private void DeleteLocalParameter()
    {
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Must run before any method that uses the buttons, GameBG, GameTable or ShopPrice. Each
        // button has its listeners removed before one is added, so calling Init again does not
        // stack handlers.
        gm = StrangeIocUtils.GetInstance<GameManager>();
        DeleteLocalParameter();
        quitShop = transform.Find("BG/Up/quit").GetComponent<Button>();
        pageLeftBtn = transform.Find("BG/Center/selectArrow/left").GetComponent<Button>();
        pageRightBtn = transform.Find("BG/Center/selectArrow/right").GetComponent<Button>();
        choujiangBtn = transform.Find("BG/Bottom/choujiang").GetComponent<Button>();

        watchAdBtn = transform.Find("BG/Bottom/adAddCoin").GetComponent<Button>();

        itemParent = transform.Find("BG/Center/itemList");
        item_Prefab = transform.Find("BG/Center/itemList/item_prefab").gameObject;


        ChouJiangCostText = choujiangBtn.transform.Find("num").GetComponent<Text>();

        quitShop.onClick.RemoveAllListeners();
        quitShop.GetComponent<Button>().onClick.AddListener(HideShopPage);
        // UIRoot starts as the root object and is narrowed to its first child whose name contains
        // HexagonGamePanel. Without such a child, the lookups below run on the root itself.
        var UIRoot = GameObject.Find("UIRoot").transform;
        for (int i = 0; i < UIRoot.childCount; i++)
        {
            if (UIRoot.GetChild(i).gameObject.name.Contains("HexagonGamePanel"))
            {
                UIRoot = UIRoot.GetChild(i);
                break;
            }
        }

        CoinEndPostion = UIRoot.transform.Find("TopRight/CoinGroup").transform.Find("CoinImage").transform.position;

        GameBG = UIRoot.transform.Find("Bg");
        GameTable = UIRoot.transform.Find("Chessboard");
        GameChangeBtn = UIRoot.transform.Find("BottomCenter/Spawn");

        pageRightBtn.onClick.RemoveAllListeners();
        pageRightBtn.onClick.AddListener(delegate { PageChange(true); });
        pageLeftBtn.onClick.RemoveAllListeners();
        pageLeftBtn.onClick.AddListener(delegate { PageChange(false); });
        choujiangBtn.onClick.RemoveAllListeners();
        choujiangBtn.onClick.AddListener(delegate
        {
            Debug.Log("抽皮肤");
            ChouJiangFunction();
        });
        watchAdBtn.onClick.RemoveAllListeners();
        watchAdBtn.onClick.AddListener(delegate
        {
            Debug.Log("看广告");
            eventDispatcher.Dispatch(Event.WatchAd);
        });
        GetCache();
    }

    private void GetCache()
    {
        // Missing keys are written with their defaults (skin 1001, zero draws), so both keys exist
        // after this runs.
        if (PlayerPrefs.HasKey("HexagonShop_totalSelectID"))
        {
            totalSelectID = PlayerPrefs.GetInt("HexagonShop_totalSelectID");
        }
        else
        {
            totalSelectID = 1001;
            PlayerPrefs.SetInt("HexagonShop_totalSelectID", totalSelectID);
        }

        if (PlayerPrefs.HasKey("HexagonShop_ChouJiangCount"))
        {
            ChouJiangCount = PlayerPrefs.GetInt("HexagonShop_ChouJiangCount");
        }
        else
        {
            ChouJiangCount = 0;
            PlayerPrefs.SetInt("HexagonShop_ChouJiangCount", ChouJiangCount);
        }
         var manager = StrangeIocUtils.GetInstance<GameDefManager>();
        ShopPrice = manager.GetAllShopPriceDefs();
        watchADaddCoinCount= manager.GetGameOptionString(GameOption.WATCH_AD_FOR_COINS);
    }

    //隐藏商店界面
    private void HideShopPage()
    {
        // Undoes what ShowShopPage changed: the flying red package scale goes back to 1 and
        // ChangeCameraRenderEffect pairs with ChangeCameraNotRenderEffect. ItemIndex is reset so
        // the next opening starts on the first page.
        gm.SetFlyingRedPackageScale(1);
        gameObject.SetActive(false);
        ItemIndex = 0;
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
        StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame).ShowHelpPrefab();
    }
    //显示商店界面
    public void ShowShopPage()
    {
        gm.SetFlyingRedPackageScale(0);

        // Init runs here only when the selected-skin key is absent, which is before GetCache has
        // ever written it. Otherwise the fields set by an earlier Init are used.
        if (!PlayerPrefs.HasKey("HexagonShop_totalSelectID"))
        {
            Init();
        }
        Debug.LogError("显示商店界面");

        // Order matters: GetItemList rebuilds SkinItemList, which the page arrows, the grid and
        // the button state all read.
        GetItemList();
        ChangePageBtnControll();
        ShowItemList();
        FreshBtnState();
        gameObject.SetActive(true);
        // A z of -299 and the last sibling place put the shop in front of the game panel's UI.
        transform.localPosition = new Vector3(0, 0, -299);
        transform.SetAsLastSibling();
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
    }

    //获得皮肤列表

    private void GetItemList()
    {
        SkinItemList.Clear();
        var manager = StrangeIocUtils.GetInstance<GameDefManager>();
        List<SkinDef> skinDefs = manager.GetAllSkinDefs();
        List<ShopItemDef> shopDef = manager.GetAllShopItemDefs();
        // Builds one entry per shop item definition, in definition order. A shop item with no
        // matching SkinDef gets no sprite and weight 0.
        for (int i = 0; i < shopDef.Count; ++i)
        {
            ShopSkinItem skinTablet = new ShopSkinItem();
            skinTablet.skinID = shopDef[i].id;
            skinTablet.isSelcted = skinTablet.skinID == totalSelectID;

            foreach (SkinDef skin in skinDefs)
            {
                if (skin.id == shopDef[i].id)
                {
                    skinTablet.alreadyHave = shopDef[i].FreeUnLock==1;
                    skinTablet.skin_Sprite =
                    Resources.Load("HexagonGameBG/" + shopDef[i].SkinId + "_store", typeof(Sprite)) as Sprite;
                    skinTablet.weight = skin.Order;
                    if (skinTablet.alreadyHave)
                    {
                        // Free skins get their ownership key written here, so the check below,
                        // which reads only PlayerPrefs, counts them as owned.
                        PlayerPrefs.SetInt("HexagonShop_HaveSkinID_" + skinTablet.skinID, 1);
                    }
                    break;
                }
            }
            //如果本地缓存中存储有产生记录，则无条件解锁
            skinTablet.alreadyHave = PlayerPrefs.HasKey("HexagonShop_HaveSkinID_" + skinTablet.skinID);
            SkinItemList.Add(skinTablet);
        }
        AvatarCoinNumber = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Coin;
        Debug.LogFormat("当前用户金币数为{0}", AvatarCoinNumber);
    }

    //显示皮肤列表

    private void ShowItemList()
    {
        // Child 0 is kept as the template, so removal starts at 1. Destroy takes effect at the end
        // of the frame.
        for (int i = 1; i < itemParent.childCount; i++)
        {
            GameObject.Destroy(itemParent.GetChild(i).gameObject);
        }
        // Builds only the first page of up to six cards. Child 0 of a card is the selected frame,
        // child 1 the lock shown when the skin is not owned, and child 2 the picture shown when it
        // is owned. Only owned cards respond to clicks.
        for (int i = 0; i < (SkinItemList.Count > 6 ? 6 : SkinItemList.Count); i++)
        {
            ShopSkinItem itemCache = SkinItemList[i];
            GameObject item = GameObject.Instantiate(item_Prefab);
            item.transform.SetParent(itemParent);
            item.transform.localPosition = ReturnPostion(i);
            item.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            item.transform.GetChild(0).gameObject.SetActive(itemCache.isSelcted);
            if (itemCache.isSelcted)
            {
                totalSelectBG = item.transform;
            }
            item.transform.GetChild(1).gameObject.SetActive(!itemCache.alreadyHave);
            item.GetComponent<Button>().onClick.AddListener(delegate { ChangeBG(itemCache); });
            item.GetComponent<Button>().enabled = itemCache.alreadyHave;
            if (itemCache.alreadyHave)
            {
                item.transform.GetChild(2).GetComponent<Image>().sprite = itemCache.skin_Sprite;
                if (itemCache.skin_Sprite == null)
                {
                    //存储图源为空则重新赋图
                    item.transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load("HexagonGameBG/" + SkinItemList[i].skinID + "_store", typeof(Sprite)) as Sprite;
                }
                item.transform.GetChild(2).GetComponent<Image>().SetNativeSize();
                item.transform.GetChild(2).gameObject.SetActive(true);
            }
            // The card is named by its skin ID, and ChangeBG, ChouJiangFunction and ChouJiangIE
            // find cards by this name.
            item.gameObject.name = itemCache.skinID.ToString();
            item.gameObject.SetActive(true);
        }
        if (SkinItemList.Count > 6)
        {
            // Marks the first page as ending at index 6 for PageChange. With six or fewer items
            // the arrows are hidden and ItemIndex is not read.
            ItemIndex = 6;
        }
    }

    //控制各按钮状态
    private void FreshBtnState()
    {
        watchAdBtn.transform.Find("num").GetComponent<Text>().text = "+"+watchADaddCoinCount.ToString();
        // With every skin owned, the draw button is hidden. Otherwise, when a price exists for
        // draw ChouJiangCount + 1, the button shows that price and is interactable only if the
        // coins cover it: 120 coins against a price of 150 leaves it off. With no price entry, the
        // button keeps its previous state.
        if (HaveAllSkinState())
        {
            HideChouJiangBtn();
        }

        else if(ShopPrice.Where(n=>n.BuyCount== ChouJiangCount+1).FirstOrDefault() != null)//如果有下次购买的价格则需要检查是否足够购买
        {
            var shopPrice = ShopPrice.Where(n => n.BuyCount == ChouJiangCount + 1).FirstOrDefault();//查找下次购买对应的价格
            ChouJiangCostText.text = shopPrice.Price.ToString();
            AvatarCoinNumber = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Coin;
            if (AvatarCoinNumber >= shopPrice.Price)//检查是否够
            {
                choujiangBtn.interactable = true;
            }
            else
            {
                choujiangBtn.interactable = false;
            }
        }
    }

    private void HideChouJiangBtn()
    {
        //隐藏抽奖按钮
        choujiangBtn.gameObject.SetActive(false);
        // Moves the ad button into the space left by the hidden draw button.
        watchAdBtn.transform.localPosition = new Vector3(0, -185, 0);
    }

    //页码控制
    private void ChangePageBtnControll()
    {
        // Arrows appear only when there are more items than one page of six holds.
        if (SkinItemList.Count <= 6)
        {
            pageLeftBtn.gameObject.SetActive(false);
            pageRightBtn.gameObject.SetActive(false);
        }
        else
        {
            pageLeftBtn.gameObject.SetActive(true);
            pageRightBtn.gameObject.SetActive(true);
        }
    }

    //切换皮肤
    private void ChangeBG(ShopSkinItem item)
    {
        var TemporarySelectedID = item.skinID.ToString();
        // The frame moves only when a different card is clicked. Clicking the selected card just
        // applies its skin again.
        if (totalSelectBG == null || TemporarySelectedID != totalSelectBG.gameObject.name)
        {
            if (totalSelectBG != null) totalSelectBG.GetChild(0).gameObject.SetActive(false);
            totalSelectBG = itemParent.Find(TemporarySelectedID);
            totalSelectBG.GetChild(0).gameObject.SetActive(true);
        }
        // HexagonBG also updates totalSelectID, every item's isSelcted and the saved selection.
        HexagonBG(item.skinID);
    }

    //每个格子的独立坐标
    private Vector2 ReturnPostion(int index)
    {
        // Two rows of three: x is -150, 0 or 150, and y is 64 for indices 0–2 and -85 for 3–5. Any
        // other index lands at the origin.
        switch (index)
        {
            case 0: return new Vector2(-150, 64);
            case 1: return new Vector2(0, 64);
            case 2: return new Vector2(150, 64);
            case 3: return new Vector2(-150, -85);
            case 4: return new Vector2(0, -85);
            case 5: return new Vector2(150, -85);
        }
        return Vector2.zero;
    }

    //翻页
    private void PageChange(bool isForward)
    {
        // Old cards are removed first and totalSelectBG is cleared. It is set again only if the
        // selected skin is on the new page.
        for (int i = 1; i < itemParent.childCount; i++)
        {
            GameObject.Destroy(itemParent.GetChild(i).gameObject);
        }
        totalSelectBG = null;
        // ItemIndex always points one past the last item shown. Going forward it is the start of
        // the next page. Going back from the last page it drops that page's size (1 to 6) and then
        // 6 more. Otherwise it drops 12. Example with 14 items, after the page 12–13: 14 − (13 % 6
        // + 1) − 6 = 6, so items 6–11 show. After the page 6–11: 12 − 12 = 0. With 12 items, after
        // the page 6–11: 12 − (11 % 6 + 1) − 6 = 0.
        ItemIndex = (isForward) ? (ItemIndex) : (ItemIndex == SkinItemList.Count ? ItemIndex - ((SkinItemList.Count - 1) % 6 + 1) - 6 : ItemIndex - 12);

        // Going forward past the last item wraps to the first page. A negative start, such as 6 −
        // 12 when going back from the first page, becomes 0, so the first page shows again.
        ItemIndex = ItemIndex > SkinItemList.Count - 1 ? 0 : ItemIndex;
        ItemIndex = ItemIndex <= 0 ? 0 : ItemIndex;
        // Fills up to six cards starting at ItemIndex, stops at the end of the list, and leaves
        // ItemIndex one past the last card.
        for (int i = 0; i < 6; i++)
        {
            if (SkinItemList.Count == ItemIndex)
            {
                break;
            }
            ShopSkinItem itemCache = SkinItemList[ItemIndex];
            GameObject item = GameObject.Instantiate(item_Prefab);
            item.transform.SetParent(itemParent);
            item.transform.localPosition = ReturnPostion(i);
            item.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            item.transform.GetChild(0).gameObject.SetActive(itemCache.isSelcted);
            if (itemCache.isSelcted)
            {
                totalSelectBG = item.transform;
            }
            item.transform.GetChild(1).gameObject.SetActive(!itemCache.alreadyHave);
            item.GetComponent<Button>().onClick.AddListener(delegate { ChangeBG(itemCache); });
            item.GetComponent<Button>().enabled = itemCache.alreadyHave;
            if (itemCache.alreadyHave)
            {
                item.transform.GetChild(2).GetComponent<Image>().sprite = itemCache.skin_Sprite;
                item.transform.GetChild(2).gameObject.SetActive(true);
            }
            item.gameObject.name = itemCache.skinID.ToString();
            item.gameObject.SetActive(true);
            ItemIndex++;
            
        }

    }

    //检查皮肤解锁状态
    private bool HaveAllSkinState()
    {
        // An empty list counts as all owned.
        foreach (var item in SkinItemList)
        {
            if (!item.alreadyHave)
                return false;
        }
        return true;
    }

    //抽皮肤功能
    private void ChouJiangFunction()
    {
        // Disabling the Button component blocks further clicks until ChouJiangIE enables it again
        // after the reveal.
        choujiangBtn.enabled = false;
        List<GameObject> stateList = new List<GameObject>();
        List<string> allSkinID = new List<string>();
        //从item栏中寻找没有解锁的皮肤
        for (int i = 1; i < itemParent.childCount; i++)
        {
            // Candidates are only the locked cards on the page shown, found by their active
            // beLocked child, not every skin the player lacks.
            if (itemParent.GetChild(i).Find("beLocked").gameObject.activeInHierarchy)
            {
                stateList.Add(itemParent.GetChild(i).gameObject);
                allSkinID.Add(itemParent.GetChild(i).gameObject.name);
            }
        }
        // A page without a locked card has nothing to draw, so nothing is charged.
        if (allSkinID.Count == 0) { choujiangBtn.enabled = true; return; }
        // The charge is the number in the text of the button's child 1 at click time. int.Parse
        // throws if that text is not numeric.
        StrangeIocUtils.GetInstance<HexagonPlayerManager>().CostCoin(int.Parse(choujiangBtn.transform.GetChild(1).GetComponent<Text>().text));
        // StartCoroutine runs ChouJiangIE up to its first yield at once. With one candidate there
        // is no yield, so the skin is already owned when HaveAllSkinState runs below. With
        // several, the reveal is still pending and the prize still counts as locked.
        StartCoroutine(ChouJiangIE(allSkinID));
        //随机挑选一个未解锁的皮肤
        ChouJiangCount++;
        // The raised draw count is saved before the reveal ends, so price lookups from here on use
        // the entry for the following draw.
        PlayerPrefs.SetInt("HexagonShop_ChouJiangCount", ChouJiangCount);
        if (HaveAllSkinState())
        {
            HideChouJiangBtn();
        }
        else if (ShopPrice.Where(n => n.BuyCount == ChouJiangCount + 1).FirstOrDefault() != null)
        {
            // BuyCount is the 1-based number of a draw, so the next price is looked up at
            // ChouJiangCount + 1. After 3 draws, this finds the entry with BuyCount 4. Without an
            // entry the text stays, and ChouJiangBtnStateCheck turns the button off after the draw.
            ChouJiangCostText.text = ShopPrice.Where(n => n.BuyCount == ChouJiangCount + 1).FirstOrDefault().Price.ToString();
        }

    }
    private void ChouJiangBtnStateCheck()
    {
        // Differs from FreshBtnState in its last case: with no price for the next draw, the button
        // is made non-interactable instead of left as it was.
        if (ShopPrice.Where(n => n.BuyCount == ChouJiangCount + 1).FirstOrDefault() != null)
        {
            var shopPrice = ShopPrice.Where(n => n.BuyCount == ChouJiangCount + 1).FirstOrDefault();//查找下次购买对应的价格
            ChouJiangCostText.text = shopPrice.Price.ToString();
            AvatarCoinNumber = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Coin;
            if (AvatarCoinNumber >= shopPrice.Price)//检查是否够
            {
                choujiangBtn.interactable = true;
            }
            else
            {
                choujiangBtn.interactable = false;
            }
        }
        else
        {
            choujiangBtn.interactable = false;
        }
    }
    private IEnumerator ChouJiangIE(List<string> allSkinID)
    {
        // Picks uniformly among the candidate IDs. The int overload of Random.Range excludes its
        // upper bound.
        string TemporarySelectedID = allSkinID[Random.Range(0, allSkinID.Count)];

        // A single candidate is revealed at once, without the flashing animation.
        if (allSkinID.Count == 1)
        {
            TemporarySelectedID = allSkinID[0];
            if (totalSelectBG != null)
            {
                totalSelectBG.Find("beSelected").gameObject.SetActive(false);
            }
            for (int i = 1; i < itemParent.childCount; i++)
            {
                if (TemporarySelectedID == itemParent.transform.GetChild(i).gameObject.name)
                {
                    totalSelectBG = itemParent.transform.GetChild(i);
                    totalSelectBG.Find("beSelected").gameObject.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            // Ten steps 0.1 s apart move the frame over random candidates, about one second in
            // all. Each step rerolls until its pick differs from totalSelectID, which holds the
            // previous step's pick, and the last step's pick is the prize.
            for (int i = 0; i < 10; i++)
            {
                if (totalSelectBG != null)
                    totalSelectBG.Find("beSelected").gameObject.SetActive(false);
                while (totalSelectID.ToString() == TemporarySelectedID)
                {
                    TemporarySelectedID = allSkinID[Random.Range(0, allSkinID.Count)];
                }
                totalSelectID = int.Parse(TemporarySelectedID);
                Debug.LogFormat("当前显示的红框id为{0}", totalSelectID);
                for (int j = 1; j < itemParent.childCount; j++)
                {
                    if (TemporarySelectedID == itemParent.transform.GetChild(j).gameObject.name)
                    {
                        totalSelectBG = itemParent.transform.GetChild(j);
                        totalSelectBG.Find("beSelected").gameObject.SetActive(true);
                        break;
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
        Debug.LogFormat("最后获得的壁纸id为{0}", TemporarySelectedID);
        // totalSelectBG is the prize card here, because both branches set it when they find the
        // card by name.
        totalSelectBG.Find("beLocked").gameObject.SetActive(false);
        totalSelectBG.Find("itemPic").gameObject.SetActive(true);

        // Unlocks the card on screen and shows its sprite, loading the _store sprite by ID again
        // when the stored one is null.
        totalSelectBG.Find("itemPic").GetComponent<Image>().sprite = SkinItemList.Where(n => n.skinID.ToString() == TemporarySelectedID)
            .FirstOrDefault().skin_Sprite;
        if (SkinItemList.Where(n => n.skinID.ToString() == TemporarySelectedID)
            .FirstOrDefault().skin_Sprite == null)
        {
            //存储图源为空则重新赋图
            totalSelectBG.Find("itemPic").GetComponent<Image>().sprite = Resources.Load("HexagonGameBG/" + TemporarySelectedID + "_store", typeof(Sprite)) as Sprite;
        }

        totalSelectBG.Find("itemPic").GetComponent<Image>().SetNativeSize();
        // The prize card becomes clickable. It is then applied as the game background, and
        // HexagonBG also sets totalSelectID and saves it.
        totalSelectBG.GetComponent<Button>().enabled = true;
        //切换皮肤
        HexagonBG(int.Parse(TemporarySelectedID));
        // Enabled again before ChouJiangBtnStateCheck. That check runs after ChouJiangCount was
        // raised, so it looks up the price of the following draw.
        choujiangBtn.enabled =true;
        //接触无法交互状态
        ChouJiangBtnStateCheck();
        SkinItemList.Where(n => n.skinID.ToString() == TemporarySelectedID)
            .FirstOrDefault()
            .isSelcted = true;
        // alreadyHave is set only now, after the animation. Ownership also persists through the
        // HaveSkinID key written below, which GetItemList reads next time.
        SkinItemList.Where(n => n.skinID.ToString() == TemporarySelectedID)
            .FirstOrDefault()
            .alreadyHave = true;
        PlayerPrefs.SetInt("HexagonShop_totalSelectID", totalSelectID);
        //存储解锁过的皮肤
        PlayerPrefs.SetInt("HexagonShop_HaveSkinID_" + TemporarySelectedID, 1);
    }
    //看广告 获得金币

    /*
     * 看广告之后的动画：从第一个按钮 out 出来很多个金币图标到处飞，然后飞到Up框里面金币的位置，飞完后，up框里金币数量增加。
     */
    public void WatchAdFucntion()
    {
        // Ten copies of the coin prefab burst from the ad button. Each scales from 0 to 1.66 while
        // moving to a random offset (x −200 to 199, y −100 to 99) over 0.5 s. It then waits
        // 0.3–0.5 s and flies to CoinEndPostion over 1 s while shrinking to 0.5.
        var coinPrefab = transform.Find("BG/Bottom/coinPrefab").gameObject;
        var adStartPostion = watchAdBtn.transform;

        // Shared by all ten closures, so the reward is granted once, by whichever coin lands
        // first, while the reward sound plays for every coin.
        bool oneAddTime = true;
        for (int i = 0; i < 10; i++)
        {
            var coin = GameObject.Instantiate(coinPrefab);
            coin.transform.SetParent(adStartPostion);
            coin.transform.localScale = Vector3.zero;
            coin.transform.localPosition = Vector3.zero;
            coin.gameObject.SetActive(true);
            coin.transform.DOScale(1.66f, 0.5f);
            float randomTime = Random.Range(0.3f, 0.5f);
            coin.transform.DOLocalMove(new Vector3(Random.Range(-200, 200), Random.Range(-100, 100)), 0.5f).OnComplete(() =>
                {
                    coin.transform.DOMove(CoinEndPostion, 1.0f).SetDelay(randomTime).OnComplete(() =>
                   {
                       coin.gameObject.SetActive(false);
                       GameObject.Destroy(coin);

                       if (oneAddTime)
                       {
                           oneAddTime = false;
                           StrangeIocUtils.GetInstance<HexagonPlayerManager>()
                                .AddCoin(int.Parse(watchADaddCoinCount));
                           UpdateCoinNumber(int.Parse(watchADaddCoinCount));
                       }

                       AudioPlayer.Instance.PlayAudio(AudioClipName.Reward);

                   });
                    coin.transform.DOScale(0.5f, 1.0f).SetDelay(randomTime);
                });


        }
    }

    //更新Up栏金币数量
    private void UpdateCoinNumber(int coin)
    {
        // Reads the coins again after the grant, and enables the draw button only when a price
        // exists for the next draw and the coins cover it.
        AvatarCoinNumber = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Coin;
        var shopPrice = ShopPrice.Where(n => n.BuyCount == ChouJiangCount + 1).FirstOrDefault();
        if (shopPrice != null && AvatarCoinNumber >= shopPrice.Price)//检查是否够
        {

            choujiangBtn.interactable = true;
        }
        else
        {
            choujiangBtn.interactable = false;
        }
    }



    //切换壁纸
    /// <summary>
    /// 以壁纸的id来切换整个游戏界面的背景
    /// </summary>
    /// <param name="changeID"></param>
    public void HexagonBG(int changeID)
    {
        //更改背景图
        Sprite BackGoundSprite = Resources.Load("HexagonGameBG/" + changeID, typeof(Sprite)) as Sprite;
        // Each layer has its own Resources path built from the ID: plain, _table, _change and
        // _back. For ID 1001 the board sprite comes from HexagonGameBG/1001_table, and a missing
        // sprite leaves that layer unchanged.
        Sprite TableBG = Resources.Load("HexagonGameBG/" + changeID + "_table", typeof(Sprite)) as Sprite;
        Sprite GameChange = Resources.Load("HexagonGameBG/" + changeID + "_change", typeof(Sprite)) as Sprite;
        Sprite Background = Resources.Load("HexagonGameBG/" + changeID + "_back", typeof(Sprite)) as Sprite;

        if (BackGoundSprite != null)
        {
            GameBG.GetComponent<Image>().sprite = BackGoundSprite;
        }
        if (TableBG != null)
        {
            GameTable.GetComponent<Image>().sprite = TableBG;
        }
        if (GameChange != null)
        {
            GameChangeBtn.GetComponent<Image>().sprite = GameChange;
        }
        // The _back sprite goes to child 1 of every cell under the board's first child, looping
        // over rows and then cells, and that image is hidden.
        if (Background != null)
        {
            Transform table = GameTable.GetChild(0);
            for (int i = 0; i < table.childCount; i++)
            {
                for (int j = 0; j < table.GetChild(i).childCount; j++)
                {
                    table.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().sprite = Background;
                    table.GetChild(i).GetChild(j).GetChild(1).gameObject.SetActive(false);
                }
            }
        }

        // The selection is recorded in memory, in SkinItemList and in PlayerPrefs, so ShowShopPage
        // and later draws start from it.
        totalSelectID = changeID;
        SkinItemList.ForEach(n => n.isSelcted = n.skinID == changeID);
        PlayerPrefs.SetInt("HexagonShop_totalSelectID", changeID);
    }
    //切换壁纸
    /// <summary>
    /// 以壁纸的id来切换整个游戏界面的背景
    /// </summary>
    public void HexagonBG()
    {
        // A zero ID means GetCache has not run yet. Init runs first to read the saved ID (default
        // 1001) and find the game panel transforms.
        if (totalSelectID == 0)
        {
            Init();
        }
        //更改背景图
        Sprite BackGoundSprite = Resources.Load("HexagonGameBG/" + totalSelectID, typeof(Sprite)) as Sprite;
        Sprite TableBG = Resources.Load("HexagonGameBG/" + totalSelectID + "_table", typeof(Sprite)) as Sprite;
        Sprite GameChange = Resources.Load("HexagonGameBG/" + totalSelectID + "_change", typeof(Sprite)) as Sprite;
        Sprite Background = Resources.Load("HexagonGameBG/" + totalSelectID + "_back", typeof(Sprite)) as Sprite;

        // Applies the same four layers as HexagonBG(int) but saves nothing and leaves SkinItemList
        // as it is, so it only restores the saved skin on screen.
        if (Background != null)
        {
            Transform table = GameTable.GetChild(0);
            for (int i = 0; i < table.childCount; i++)
            {
                for (int j = 0; j < table.GetChild(i).childCount; j++)
                {
                    table.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().sprite = Background;
                    table.GetChild(i).GetChild(j).GetChild(1).gameObject.SetActive(false);
                }
            }
        }
        if (BackGoundSprite != null)
        {
            GameBG.GetComponent<Image>().sprite = BackGoundSprite;
        }
        if (TableBG != null)
        {
            GameTable.GetComponent<Image>().sprite = TableBG;
        }
        if (GameChange != null)
        {
            GameChangeBtn.GetComponent<Image>().sprite = GameChange;
        }
    }
}
