using UnityEngine;
using Creatures;

/// <summary>
/// The web page popup under "UI Root" (ContentsViewBase._webViewPopup): a title, the page shown
/// by a UniWebView, and a done button that closes it. A CheckOneDay page (from the one-day list)
/// also has a button that hides its URL until tomorrow and closes it. Headless nothing is drawn:
/// the web view records and prints the URL, so width and height, the page's size on the screen,
/// are not used.
/// </summary>
public class WebViewPopup : MonoBehaviour
{
    private enum Parts
    {
        Title = 1,
        DoneButton,
        OneDayButton,
    }

    private bool _isInitialize;
    private bool _isOpenWebView;
    private UILabel _title;
    private UIButton _oneDayButton;
    private UniWebView _webView;
    private EventDelegate.Callback _closeFunc;

    public bool isOpenWebView
    {
        get { return _isOpenWebView; }
    }

    /// <summary>
    /// closeFunc runs once the page closes. packageId, the package a package page sells, only
    /// went with the page's own buy link, which the page itself carries.
    /// </summary>
    public void OpenWebPage(string title, string url, int width, int height, WebViewType type, EventDelegate.Callback closeFunc = null, int packageId = -1)
    {
        if (false == _isInitialize)
        {
            Initialize();
        }

        gameObject.SetActive(true);
        _isOpenWebView = true;
        _closeFunc = closeFunc;

        _title.text = Localization.Get(title);
        _oneDayButton.gameObject.SetActive(WebViewType.CheckOneDay == type);
        _webView.Load(url);
    }

    public void CloseWebView()
    {
        if (false == _isOpenWebView)
        {
            return;
        }

        _isOpenWebView = false;
        gameObject.SetActive(false);

        EventDelegate.Callback closeFunc = _closeFunc;
        _closeFunc = null;

        if (null != closeFunc)
        {
            closeFunc();
        }
    }

    private void Initialize()
    {
        _isInitialize = true;

        var parts = UI.GetUIChildList<GameObject>(gameObject);
        _title = parts[(int)Parts.Title].GetComponent<UILabel>();
        EventDelegate.Add(parts[(int)Parts.DoneButton].GetComponent<UIButton>().onClick, CloseWebView);
        _oneDayButton = parts[(int)Parts.OneDayButton].GetComponent<UIButton>();
        EventDelegate.Add(_oneDayButton.onClick, CloseForOneDay);

        _webView = gameObject.AddComponent<UniWebView>();
    }

    private void CloseForOneDay()
    {
        WebViewPopupList.AddOneDayUrl(_webView.url);
        CloseWebView();
    }
}
