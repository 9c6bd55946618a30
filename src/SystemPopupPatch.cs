using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// The patch progress popup of the title scene: what is being done, "file n / count", and a
    /// progress bar.
    /// </summary>
    public class SystemPopupPatch : MonoBehaviour
    {
        private UILabel _descLabel;
        private UISlider _progressBar;

        private void Awake()
        {
            _descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
            _progressBar = transform.FindChild("ProgressBar").GetComponent<UISlider>();
        }

        public void OpenPopup(bool isIndependent)
        {
            gameObject.SetActive(true);
            SetProgress(0f);
        }

        public void ClosePopup()
        {
            gameObject.SetActive(false);
        }

        public void SetDownloadingDesc(string desc)
        {
            _descLabel.text = desc;
        }

        /// <summary>
        /// For example "Downloading (3/5)".
        /// </summary>
        public void SetDownloadingDesc(string desc, int fileNo, int fileCount)
        {
            _descLabel.text = string.Format("{0} ({1}/{2})", desc, fileNo, fileCount);
        }

        public void SetProgress(float progress)
        {
            _progressBar.value = progress;
        }
    }
}
