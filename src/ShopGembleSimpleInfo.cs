using System.Globalization;
using Creatures;
using UnityEngine;

/// <summary>
/// A draw (gacha) row of the shop (UI/SimpleInfo/ShopGembleSimpleInfo): the product's name,
/// note, icon and price, or the server's event banner over it. The free draw of a row counts
/// FreeGemTimeValue seconds down on FreeGemTime and then shows "free".
/// </summary>
public class ShopGembleSimpleInfo : SimpleInfoBase
{
    enum Parts
    {
        Background = 0,
        Name,
        Info,
        Price,
        CostIcon,
        ItemIcon,
        FreeGemTime,
        FreeText,
        BannerTexture,
    }

    /// <summary>
    /// Set once the row's event banner is being downloaded.
    /// </summary>
    public bool BgImgDownCheck = false;

    /// <summary>
    /// Seconds until the free draw.
    /// </summary>
    public int FreeGemTimeValue = 0;

    private UISprite _itemBackGround;
    private UILabel _name;
    private UILabel _info;
    private UILabel _priceText;
    private UISprite _costIcon;
    private UISprite _itemIcon;
    private UILabel _freeGemTime;
    private UILabel _freeText;
    private UITexture _downloadBannerTexture;
    private bool _isCountDown = false;
    private float _secondElapsed = 0f;

    public UISprite ItemBackGround { get { return _itemBackGround; } }
    public UILabel PriceText { get { return _priceText; } }
    public UILabel FreeGemTime { get { return _freeGemTime; } }
    public UITexture downloadBannerTexture { get { return _downloadBannerTexture; } }

    public TableShopData TableShopData
    {
        get { return TableShop.GetData(((ShopItemData)infoData)._tableNo); }
    }

    protected override void OnInitialize()
    {
        _itemBackGround = GetPart<UISprite>(Parts.Background);
        _name = GetPart<UILabel>(Parts.Name);
        _info = GetPart<UILabel>(Parts.Info);
        _priceText = GetPart<UILabel>(Parts.Price);
        _costIcon = GetPart<UISprite>(Parts.CostIcon);
        _itemIcon = GetPart<UISprite>(Parts.ItemIcon);
        _freeGemTime = GetPart<UILabel>(Parts.FreeGemTime);
        _freeText = GetPart<UILabel>(Parts.FreeText);
        _downloadBannerTexture = GetPart<UITexture>(Parts.BannerTexture);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        TableShopData tableData = TableShopData;

        _itemBackGround.gameObject.SetActive(true);
        _name.text = tableData.productName;
        _info.text = tableData.productToolTip;
        _itemIcon.spriteName = tableData.productImage;
        _costIcon.spriteName = "icon_" + tableData.buyCostType.ToString().ToLowerInvariant();
        SetPriceText(tableData.buyCostAmount);

        _isCountDown = false;
        FreeGemTimeValue = 0;
        _freeGemTime.gameObject.SetActive(false);
        _freeText.gameObject.SetActive(false);
    }

    public void SetPriceText(int price)
    {
        _priceText.gameObject.SetActive(true);
        _priceText.text = price.AddThousandComma();
    }

    public int GetpriceText()
    {
        return int.Parse(_priceText.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The name and note show over an event banner (an event draw not on sale yet).
    /// </summary>
    public void EnableNameAndInfo(bool isEnable)
    {
        _name.gameObject.SetActive(isEnable);
        _info.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// The draw is free now: "free" shows in place of the price.
    /// </summary>
    public void FreeTextOn()
    {
        _freeText.text = Localization.Get("Free");
        _freeText.gameObject.SetActive(true);
        _priceText.gameObject.SetActive(false);
        _freeGemTime.text = string.Empty;
    }

    /// <summary>
    /// isCountDown: the free draw is waiting, FreeGemTime counts down and the price shows.
    /// </summary>
    public void FreeText01(bool isCountDown)
    {
        _isCountDown = isCountDown;
        _secondElapsed = 0f;

        if (isCountDown)
        {
            _freeText.gameObject.SetActive(false);
            _priceText.gameObject.SetActive(true);
            ShowFreeGemTime();
        }
    }

    void Update()
    {
        if (false == _isCountDown)
        {
            return;
        }

        _secondElapsed += Time.deltaTime;
        while (1f <= _secondElapsed && 0 < FreeGemTimeValue)
        {
            _secondElapsed -= 1f;
            --FreeGemTimeValue;
        }

        if (0 >= FreeGemTimeValue)
        {
            FreeTextOn();
            FreeText01(false);
        }
        else
        {
            ShowFreeGemTime();
        }
    }

    private void ShowFreeGemTime()
    {
        System.TimeSpan left = System.TimeSpan.FromSeconds(FreeGemTimeValue);
        _freeGemTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
