using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Creatures;

/// <summary>
/// Shows a list of web pages (notices, package pages) one after another in the web view popup,
/// then runs the list's close function. In a one-day list, a page whose URL the player hid today
/// ("not again today") is skipped; those URLs are kept in a file, with their day.
/// </summary>
public class WebViewPopupList : MonoSingleton<WebViewPopupList>
{
    private static List<OneDayCheckData> _oneDayUrlList = new List<OneDayCheckData>();

    private List<string> _urlList = new List<string>();
    private string _title;
    private WebViewType _type;
    private EventDelegate.Callback _closeFunc;
    private bool _isOpenWebView;

    public bool isOpenWebView
    {
        get { return _isOpenWebView; }
    }

    /// <summary>
    /// Reads the URLs hidden today; those of earlier days are dropped.
    /// </summary>
    public static void LoadOneDayUrlList()
    {
        OneDayUrlFile file = new OneDayUrlFile();
        file.LoadFile();

        DateTime today = DateTime.Now;
        _oneDayUrlList = file._urlList.FindAll(data => data._year == today.Year && data._month == today.Month && data._day == today.Day);
    }

    /// <summary>
    /// Hides url for the rest of today.
    /// </summary>
    public static void AddOneDayUrl(string url)
    {
        DateTime today = DateTime.Now;
        OneDayCheckData data = new OneDayCheckData();
        data._url = url;
        data._year = today.Year;
        data._month = today.Month;
        data._day = today.Day;
        _oneDayUrlList.Add(data);

        OneDayUrlFile file = new OneDayUrlFile();
        file._urlList = _oneDayUrlList;
        file.SaveFile();
    }

    /// <summary>
    /// packageIdList names the package of each package page; it only went with the pages' own buy
    /// links.
    /// </summary>
    public void OpenNormalWebViewList(string title, List<string> urlList, EventDelegate.Callback closeFunc, List<int> packageIdList)
    {
        OpenWebViewList(title, urlList, closeFunc, WebViewType.Normal);
    }

    public void OpenOneDayWebViewList(string title, List<string> urlList, EventDelegate.Callback closeFunc)
    {
        List<string> showList = urlList.FindAll(url => false == _oneDayUrlList.Exists(data => data._url == url));
        OpenWebViewList(title, showList, closeFunc, WebViewType.CheckOneDay);
    }

    /// <summary>
    /// Closes the page shown and skips the rest of the list.
    /// </summary>
    public void CloseWebViewList()
    {
        if (false == _isOpenWebView)
        {
            return;
        }

        _isOpenWebView = false;
        _urlList.Clear();
        ContentsViewBase._webViewPopup.CloseWebView();

        EventDelegate.Callback closeFunc = _closeFunc;
        _closeFunc = null;

        if (null != closeFunc)
        {
            closeFunc();
        }
    }

    private void OpenWebViewList(string title, List<string> urlList, EventDelegate.Callback closeFunc, WebViewType type)
    {
        _title = title;
        _urlList = new List<string>(urlList);
        _closeFunc = closeFunc;
        _type = type;
        _isOpenWebView = true;

        OpenNextPage();
    }

    /// <summary>
    /// Each page's close opens the next; after the last the list closes.
    /// </summary>
    private void OpenNextPage()
    {
        if (false == _isOpenWebView)
        {
            return;
        }

        if (0 == _urlList.Count)
        {
            CloseWebViewList();
            return;
        }

        string url = _urlList[0];
        _urlList.RemoveAt(0);
        ContentsViewBase._webViewPopup.OpenWebPage(_title, url, 480, 800, _type, OpenNextPage);
    }

    /// <summary>
    /// The file of the URLs hidden for a day: a count, then each URL with its year, month and day.
    /// </summary>
    private class OneDayUrlFile : GAMEDATA_FILE
    {
        public List<OneDayCheckData> _urlList = new List<OneDayCheckData>();

        public OneDayUrlFile() : base(GameDataType.OneDay)
        {
        }

        protected override string GetFileFullPath()
        {
            return Application.persistentDataPath + "/oneday_web.dfd";
        }

        protected override void SaveData(BinaryWriter binWriter)
        {
            binWriter.Write(_urlList.Count);

            foreach (OneDayCheckData data in _urlList)
            {
                binWriter.Write(data._url);
                binWriter.Write(data._year);
                binWriter.Write(data._month);
                binWriter.Write(data._day);
            }
        }

        protected override bool LoadData(BinaryReader binReader)
        {
            int count = binReader.ReadInt32();

            for (int i = 0; i < count; ++i)
            {
                OneDayCheckData data = new OneDayCheckData();
                data._url = binReader.ReadString();
                data._year = binReader.ReadInt32();
                data._month = binReader.ReadInt32();
                data._day = binReader.ReadInt32();
                _urlList.Add(data);
            }

            return true;
        }
    }
}
