using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// 언어 번역 테이블 로더.
    /// </summary>
    class StringTableLoader : GSingleton<StringTableLoader>
    {
        #region protected field
        /// <summary>
        /// Korean is the language until ChangeLanguage is called.
        /// </summary>
        private Language _curLanguage = Language.Korean;
        #endregion

        #region constructor & destructor
        /// <summary>
        /// constructor
        /// </summary>
        public StringTableLoader()
        {
            
        }
        #endregion

        #region public property
        public Language curLanguage { get { return _curLanguage; } }
        #endregion

        #region public method
        /// <summary>
        /// 기본 테이블 언어 형태를 보여주는 언어로 변경하는 메서드.
        /// </summary>
        public void ChangeLanguage(Language language)
        {
            // Only records the choice. Achievement text is reloaded lazily, the next time a text
            // getter on that table sees a language different from its own.
            _curLanguage = language;
        }

        #endregion
    }
}
