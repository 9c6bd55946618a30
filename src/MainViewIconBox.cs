using UnityEngine;
#if (ENABLE_LOG)
using Debug = GameUtil.Debug;
#else
using Debug = GameUtil.DebugDummy;
#endif // #if (ENABLE_LOG)

/// メインビューのアイコンスクリプトの基底クラス
public class MainViewIconBox : MonoBehaviour {

    /// MainViewIconData
    public GameObject _iconBox;

	public MainViewIconBox () {
    
	}

    /// デフォルトクリック処理イベント
    private void OnClick()
    {
        _iconBox.SetActive (false);
    }
}
