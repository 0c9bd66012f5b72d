/*
 * Shows or hides a logo image by device language. A scene can therefore hold one logo with
 * IsChinese set and one without, and only one of them shows. Start works out the language once and
 * enables the Image only when "the language is Chinese" matches the IsChinese flag.
 */
using UnityEngine;
using System;

namespace TabTale.Zenmenia
{
    public class GameInitLogoView : GameView
    {
        public bool IsChinese = false;
        protected override void OnRegister()
        {
            base.OnRegister();
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
        }

        void Start()
        {
            // English is the fallback when nothing below matches.
            GameLanguage language = GameLanguage.English;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    {
                        // Android reads a locale string from RenreRiaAndroid and checks it by
                        // prefix. "zh_CN..." gives Simplified and "zh_TW" or "zh_HK" gives
                        // Traditional, while any other "zh" code stays English.
                        string lang = RenreRiaAndroid.GetCurrentLanguage();
                        if (lang.StartsWith("zh_CN"))
                        {
                            language = GameLanguage.ChineseSimplified;
                        }
                        else if (lang.StartsWith("ja"))
                        {
                            language = GameLanguage.Japanese;
                        }
                        else if (lang.StartsWith("ko"))
                        {
                            language = GameLanguage.Korean;
                        }
                        else if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK"))
                        {
                            language = GameLanguage.ChineseTraditional;
                        }
                        else if (lang.StartsWith("ru"))
                        {
                            language = GameLanguage.Russia;
                        }
                    }
                    break;
                default:
                    {
                        // On other platforms only SystemLanguage.Chinese maps to Simplified. Any
                        // value not listed stays English.
                        switch (Application.systemLanguage)
                        {
                            case SystemLanguage.Chinese:
                                language = GameLanguage.ChineseSimplified;
                                break;
                            case SystemLanguage.Japanese:
                                language = GameLanguage.Japanese;
                                break;
                            case SystemLanguage.Korean:
                                language = GameLanguage.Korean;
                                break;
                            case SystemLanguage.Russian:
                                language = GameLanguage.Russia;
                                break;
                        }
                    }
                    break;
            }

            // Japanese, Korean and Russian take the same branch as English, because only the
            // Chinese check matters here. For example, Traditional Chinese with IsChinese false
            // disables the image.
            if (language == GameLanguage.ChineseSimplified || language == GameLanguage.ChineseTraditional)
            {
                if (IsChinese)
                {
                    GetComponent<UnityEngine.UI.Image>().enabled = true;
                }
                else
                {
                    GetComponent<UnityEngine.UI.Image>().enabled = false;
                }
            }
            else
            {
                if (IsChinese)
                {
                    GetComponent<UnityEngine.UI.Image>().enabled = false;
                }
                else
                {
                    GetComponent<UnityEngine.UI.Image>().enabled = true;
                }
            }
        }

        void Update()
        {

        }
    }
}
