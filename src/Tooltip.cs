/*
 * Shows a tooltip label near a tap point and hides it after 10 seconds, while any mouse button is
 * held, or on Escape. OpenTooltip fetches its components on first use and sets the text. SetPivot
 * then aligns the widget and positions the shared GlobalTooltip transform.
 */
using UnityEngine;

namespace Creatures
{
    public class Tooltip : MonoBehaviour
    {
        UILabel _uiLabelTooltip;
        UIWidget _uiWidget;
        UIWidget _widgetBackground;
        float _halfScreenWidth;

        void Update()
        {
            if(Input.GetMouseButton(0) || Input.GetKeyDown(KeyCode.Escape))
            {
                CloseTooltip();
            }
        }

        public void OpenTooltip(string str, ToolTipAlign align, Vector3 hitPoint)
        {
            // Cancelling first restarts the 10 second timer when a new tooltip replaces an open
            // one.
            CancelInvoke("CloseTooltip");
            if (null == _uiLabelTooltip)
            {
                _uiLabelTooltip = GetComponent<UILabel>();
            }

            if (null == _uiWidget)
            {
                _uiWidget = GetComponent<UIWidget>();
            }

            if (null == _widgetBackground)
            {
                _widgetBackground = transform.FindChild("BackgroundBase").GetComponent<UIWidget>();
            }

            _uiLabelTooltip.text = Util.Text.GetLineChange(26, str);
            SetPivot(align, hitPoint);
            gameObject.SetActive(true);
            Invoke("CloseTooltip", 10f);
        }
        
        public void CloseTooltip()
        {
            CancelInvoke("CloseTooltip");
            gameObject.SetActive(false);
        }

        public void SetPivot(ToolTipAlign align, Vector3 hitPoint)
        {
            // _uiWidget is fetched only in OpenTooltip, so calls before the first open do nothing.
            if (null == _uiWidget)
            {
                return ;
            }

            Vector3 pos = Vector3.zero;
            UIWidget.Pivot pivot = UIWidget.Pivot.BottomLeft;
            // Any other align value keeps BottomLeft.
            switch(align)
            {
                case ToolTipAlign.Left:
                    pivot = UIWidget.Pivot.BottomRight;
                    break;
                case ToolTipAlign.Center:
                    pivot = UIWidget.Pivot.Center;
                    break;
                case ToolTipAlign.Right:
                    pivot = UIWidget.Pivot.BottomLeft;
                    break;
            }

            _uiWidget.pivot = pivot;
            _halfScreenWidth = Screen.width * 0.5f;

            // Compared with half the screen width, so hitPoint.x is treated as measured from the
            // screen center. With a 640 half width, a 100 wide background and x at 600, checkPoint
            // is 700 and x moves left by 60 to 540.
            float checkPoint = hitPoint.x + _widgetBackground.localSize.x;
            if(_halfScreenWidth < checkPoint)
            {
                hitPoint.x -= (checkPoint - _halfScreenWidth);
            }

            hitPoint.y += _widgetBackground.localSize.y * 0.5f;
            // The position goes on the GlobalTooltip instance's transform, not on this object's.
            GlobalTooltip.instance._transform.localPosition = hitPoint;
        }
    }
}
