/*
 * Runs a modal title-screen dialog whose buttons, button images, content rows and texts are chosen
 * per eType by the execute coroutine. execute clears the tap flags, waits for initialization,
 * configures the dialog for the requested type, shows it, stacks the visible rows with
 * repositionText, and then polls the flags until one ends the dialog. Update turns each button's
 * Release state into those flags every frame, so execute needs Awake to have looked up the widgets
 * and Start to have ended initialization. After the coroutine ends, callers read Result, the two
 * inherit-tap properties and the three input values. TermsOfUse is a static helper that loads a
 * web text and shows it in the generic text dialog.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Generic;
using Samurai.Sound;

namespace Samurai.App.Title
{
    public class cPrefabControllerTitleUIDialog : aPrefabController
    {
        /// <summary>
        /// Each value selects one configuration in execute: which bottom button group is shown,
        /// which images the yes/no pair uses, which content rows are active and which text keys
        /// fill the title and body labels.
        /// </summary>
        public enum eType
        {
            Terms,
            Terms2,
            Clear,
            Clear2,
            Inherit,
            InheritSelect,
            InheritInput,
            FgGInheritInput
        }

        /// <summary>
        /// Vertical gap added below every active row when repositionText sums heights; an inactive
        /// row contributes 0 and gets no gap.
        /// </summary>
        private const float space = 20.0f;

        private cMbUIControlButton m_YesButton;
        private cMbUIControlButton m_NoButton;
        private cMbUIControlButton m_TermButton;
        private cMbUIControlButton m_AgreeButton;
        private cMbUIControlButton m_CloseButton;
        private cMbUIControlButton m_FgGInheritButton;
        private cMbUIControlButton m_CodeInheritButton;
        private UISprite m_YesButtonSprite;
        private UISprite m_NoButtonSprite;
        private UISprite m_TermButtonSprite;
        private GameObject m_TermButtonRoot;
        /// <summary>
        /// Tap flags are overwritten by Update on every frame it is not skipped, so they reflect
        /// the latest sampled button state rather than a latched press; execute's loop reads them.
        /// </summary>
        private bool m_YesTap;
        private bool m_NoTap;
        private bool m_TermTap;
        private bool m_AgreeTap;
        private bool m_CloseTap;
        private bool m_FgGInheritTap;
        private bool m_CodeInheritTap;
        /// <summary>
        /// Kept so Update can tell whether the FgGInheritInput variant is open when it picks the
        /// yes button's input mode.
        /// </summary>
        private eType m_DialogType;
            
        private UIScrollView m_ScrollView;
        private UIScrollBar m_ScrollBar;

        private UILabel m_Title;
        private UILabel m_Text1;
        private UILabel m_Text2;
        private UIInput m_Code;
        private UIInput m_MailAddress;
        private UIInput m_Password;
        private UISprite m_FgGInheritSprite;
        private UISprite m_CodeInheritSprite;
        /// <summary>
        /// Both atlases are captured once in Awake from the prefab's own sprites, so the set*Button
        /// methods can later move the yes/no images between them.
        /// </summary>
        private UIAtlas m_GenericAtlas;
        private UIAtlas m_TitleMainAtlas;

        /// <summary>
        /// Set to true only when execute leaves its loop through the yes tap; every execute call
        /// clears it first.
        /// </summary>
        private bool m_Yes;
        public bool Result { get { return m_Yes; } }
        public bool FgGInheritTap { get { return m_FgGInheritTap; } }
        public bool CodeInheritTap { get { return m_CodeInheritTap; } }
        /// <summary>
        /// These read the live input fields; a no tap or back press makes execute clear all three,
        /// so a cancelled dialog reports empty strings.
        /// </summary>
        public string Code { get { return m_Code.value; } }
        public string MailAddress { get { return m_MailAddress.value; } }
        public string Password { get { return m_Password.value; } }

        public cPrefabControllerTitleUIDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// The flags are cleared before waiting on initialization, so a tap left over from an
        /// earlier run cannot end this one on its first poll.
        /// </summary>
        public IEnumerator execute(eType t)
        {
            m_Yes = false;
            m_YesTap = m_NoTap = m_TermTap = m_AgreeTap = m_CloseTap = m_FgGInheritTap = m_CodeInheritTap = false;
            m_DialogType = t;

            while(!IsInitialize)
            {
                yield return null;
            }

            // setButtonDisp picks the bottom row (yes/no pair, agree button, or close button), an
            // optional set*Button call restyles the pair, and setTextDisp picks the content rows;
            // InheritSelect, for example, shows only the close button and the two inherit choice
            // sprites while still filling the hidden Text1 and Text2 labels.
            switch (t)
            {
                case eType.Terms:
                    setButtonDisp(true, false, false);
                    setAgreeDisagreeButton();
                    setTextDisp(true, false, true);
                    m_Title.text = Text.Get("TitleTermsTitle");
                    m_Text1.text = Text.Get("TitleTermsMain");
                    // Only the two terms variants play the dialog-open sound here.
                    cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen);
                    break;

                case eType.Terms2:
                    setButtonDisp(false, true, false);
                    setTextDisp(true, false, false);
                    m_Title.text = Text.Get("TitleTermsTitle");
                    m_Text1.text = Text.Get("TitleTermsMain2");
                    cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen);
                    break;

                case eType.Clear:
                    setButtonDisp(true, false, false);
                    setYesNoButton();
                    setTextDisp(true, true);
                    m_Title.text = Text.Get("TitleCacheClearTitle");
                    m_Text1.text = Text.Get("TitleCacheClearMain");
                    m_Text2.text = Text.Get("TitleCacheClearMain2");
                    break;

                case eType.Clear2:
                    setButtonDisp(false, true, false);
                    setTextDisp(true, false);
                    m_Title.text = Text.Get("TitleCacheClearTitle");
                    m_Text1.text = Text.Get("TitleCacheClearMain3");
                    break;

                case eType.Inherit:
                    setButtonDisp(true, false, false);
                    setYesNoButton();
                    setTextDisp(true, true);
                    m_Title.text = Text.Get("TitleInheritTitle");
                    m_Text1.text = Text.Get("TitleInheritMain");
                    m_Text2.text = Text.Get("TitleInheritMain2");
                    break;

                case eType.InheritSelect:
                    setButtonDisp(false,false, true);
                    setTextDisp(false, false, false, false, true, true);
                    m_Title.text = Text.Get("TitleInheritSelectTitle");
                    m_Text1.text = Text.Get("TitleInheritMain");
                    m_Text2.text = Text.Get("TitleInheritMain2");
                    break;

                case eType.InheritInput:
                    setButtonDisp(true, false, false);
                    setOkCancelButton();
                    setTextDisp(true, false, false, true);
                    m_Title.text = Text.Get("TitleInheritInputTitle");
                    m_Text1.text = Text.Get("TitleInheritInputMain");
                    break;

                case eType.FgGInheritInput:
                    setButtonDisp(true, false, false);
                    setOkCancelButton();
                    setTextDisp(true, false, false, false, false, false, true, true);
                    m_Title.text = Text.Get("TitleFgGInheritTitle");
                    m_Text1.text = Text.Get("TitleFgGInheritBody");
                    break;
            }

            // Texts are assigned and rows activated before repositionText runs, because it reads
            // each label's height and activeSelf to compute the layout.
            Show();

            repositionText();

            while(true)
            {
                // The yield comes first so every check uses flags from a later Update; the checks
                // run in priority order, so a no tap or back press on the same frame as a yes tap
                // wins and m_Yes stays false.
                yield return null;

                if (m_NoTap || BackButton)
                {
                    m_Code.value = string.Empty;
                    m_MailAddress.value = string.Empty;
                    m_Password.value = string.Empty;
                    break;
                }
                if (m_YesTap)
                {
                    m_Yes = true;
                    break;
                }
                if (m_TermTap)
                {
                    // Opens the terms text dialog on top of this one and waits for it to close,
                    // then keeps polling without closing this dialog.
                    yield return cGameManager.StartCoroutine(TermsOfUse(this.ParentScene));
                    continue;
                }
                // These taps end the dialog without setting m_Yes; the caller tells the two
                // inherit choices apart through FgGInheritTap and CodeInheritTap.
                if (m_AgreeTap || m_CloseTap || m_CodeInheritTap || m_FgGInheritTap)
                {
                    break;
                }
            }

            Hide();

            // The coroutine does not return until IsPlaying goes false after Hide.
            while (IsPlaying)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Resolves every widget by name through the indexer on the prefab root; each named object
        /// is expected to exist with the requested component, because the results are used without
        /// null checks.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer ind = this.Object.GetComponent<cMbUIControlIndexer>();

            m_YesButton = ind.getGameObject("YesButton").GetComponent<cMbUIControlButton>();
            m_NoButton = ind.getGameObject("NoButton").GetComponent<cMbUIControlButton>();
            m_YesButtonSprite = ind.getGameObject("YesButtonImg").GetComponent<UISprite>();
            m_NoButtonSprite = ind.getGameObject("NoButtonImg").GetComponent<UISprite>();
            m_TermButtonSprite = ind.getGameObject("TermButtonImg").GetComponent<UISprite>();
            m_TermButton = ind.getGameObject("TermButton").GetComponent<cMbUIControlButton>();
            m_TermButtonRoot = ind.getGameObject("TermButtonRoot");
            m_AgreeButton = ind.getGameObject("AgreeButton").GetComponent<cMbUIControlButton>();
            m_CloseButton = ind.getGameObject("CloseButton").GetComponent<cMbUIControlButton>();

            m_ScrollView = ind.getGameObject("ScrollView").GetComponent<UIScrollView>();
            m_ScrollBar = ind.getGameObject("ScrollBar").GetComponent<UIScrollBar>();

            m_Title = ind.getGameObject("Title").GetComponent<UILabel>();
            m_Text1 = ind.getGameObject("Text1").GetComponent<UILabel>();
            m_Text2 = ind.getGameObject("Text2").GetComponent<UILabel>();
            m_Code = ind.getGameObject("Code").GetComponent<UIInput>();
            m_MailAddress = ind.getGameObject("MailAddress").GetComponent<UIInput>();
            m_Password = ind.getGameObject("Password").GetComponent<UIInput>();
            m_FgGInheritSprite = ind.getGameObject("FgGInheritSprite").GetComponent<UISprite>();
            m_CodeInheritSprite = ind.getGameObject("CodeInheritSprite").GetComponent<UISprite>();
            m_FgGInheritButton = ind.getGameObject("FgGInheritButton").GetComponent<cMbUIControlButton>();
            m_CodeInheritButton = ind.getGameObject("CodeInheritButton").GetComponent<cMbUIControlButton>();

            // Captured before any set*Button call can reassign these sprites' atlases.
            m_GenericAtlas = m_YesButtonSprite.atlas;
            m_TitleMainAtlas = m_TermButtonSprite.atlas;

            this.ShowInit();
        }
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Returns early until initialized and while IsPlaying is true, so the tap flags keep their
        /// last values during those frames.
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying)
            {
                return;
            }
            // If mail or password is empty, the yes button uses eTap mode for the FgGInheritInput
            // variant and eUIButton for the others; once both contain text it uses eUIButton. Both
            // inputs are read for every dialog type, even when their fields are hidden.
            bool mail, pass;
            mail = MailAddress.Length != 0;
            pass = Password.Length != 0;
            if (!mail || !pass)
            {
                bool flag2 = this.m_DialogType == eType.FgGInheritInput;
                this.m_YesButton.Mode = flag2 ? eBtnInputMode.eTap : eBtnInputMode.eUIButton;
            }
            else
            {
                this.m_YesButton.Mode = eBtnInputMode.eUIButton;
            }
            // A flag is true only on frames where its button reports Release.
            m_YesTap = m_YesButton.State == eBtnState.Release;
            m_NoTap = m_NoButton.State == eBtnState.Release;
            m_TermTap = m_TermButton.State == eBtnState.Release;
            m_AgreeTap = m_AgreeButton.State == eBtnState.Release;
            m_CloseTap = m_CloseButton.State == eBtnState.Release;
            m_FgGInheritTap = m_FgGInheritButton.State == eBtnState.Release;
            m_CodeInheritTap = m_CodeInheritButton.State == eBtnState.Release;
        }

        /// <summary>
        /// Every row past the ones a caller passes defaults to hidden; repositionText later gives
        /// inactive rows zero height.
        /// </summary>
        private void setTextDisp(bool dispText1, bool dispText2, bool dispTermButton = false, bool dispCodeInput = false,
            bool dispFgGInheritButton = false, bool dispCodeInheritButton = false, bool dispMailInput = false, bool dispPassInput = false)
        {
            CSTransform.SetSafeActive(m_Text1.gameObject, dispText1);
            CSTransform.SetSafeActive(m_Text2.gameObject, dispText2);
            CSTransform.SetSafeActive(m_TermButtonRoot, dispTermButton);
            CSTransform.SetSafeActive(m_Code.gameObject , dispCodeInput);
            CSTransform.SetSafeActive(m_FgGInheritSprite.gameObject, dispFgGInheritButton);
            CSTransform.SetSafeActive(m_CodeInheritSprite.gameObject, dispCodeInheritButton);
            CSTransform.SetSafeActive(m_MailAddress.gameObject, dispMailInput);
            CSTransform.SetSafeActive(m_Password.gameObject, dispPassInput);
        }

        /// <summary>
        /// Stacks the active rows top to bottom, centered in the scroll panel. Each row's slot is
        /// its height plus space, and the first slot starts at half the total height. Example:
        /// panel 400, Text1 height 100 and Text2 height 60 give slots 120 and 80, total 200, start
        /// 100; Text1 is centered at 100-60=40, pos drops to -20, and Text2 is centered at
        /// -20-40=-60.
        /// </summary>
        private void repositionText()
        {
            float windowHeight;
            float text1;
            float text2;
            float termButton;
            float code;
            float fgGInheritButton;
            float codeInheritButton;
            float mail;
            float pass;
            float total;
            float pos;

            windowHeight = m_ScrollView.GetComponent<UIPanel>().height;
            text1 = m_Text1.gameObject.activeSelf ? m_Text1.height + space : 0.0f;
            text2 = m_Text2.gameObject.activeSelf ? m_Text2.height + space : 0.0f;
            termButton = m_TermButtonRoot.activeSelf ? m_TermButtonSprite.height + space : 0.0f;
            code = m_Code.gameObject.activeSelf ? m_Code.gameObject.GetComponent<UISprite>().height + space : 0.0f;
            fgGInheritButton = m_FgGInheritSprite.gameObject.activeSelf ? m_FgGInheritSprite.gameObject.GetComponent<UISprite>().height + space : 0.0f;
            codeInheritButton = m_CodeInheritSprite.gameObject.activeSelf ? m_CodeInheritSprite.gameObject.GetComponent<UISprite>().height + space : 0.0f;
            mail = m_MailAddress.gameObject.activeSelf ? m_MailAddress.gameObject.GetComponent<UISprite>().height + space : 0.0f;
            pass = m_Password.gameObject.activeSelf ? m_Password.gameObject.GetComponent<UISprite>().height + space : 0.0f;

            total = text1 + text2 + termButton + code + fgGInheritButton + codeInheritButton + mail + pass;

            // When the content is taller than the panel, it starts at half the panel height, so
            // the first row sits at the visible top and the rest extends below for scrolling.
            pos = windowHeight > total ? total * 0.5f : windowHeight * 0.5f;

            // Inactive rows are positioned too, but their zero slot leaves pos unchanged for the
            // next row.
            m_Text1.gameObject.transform.localPosition = new Vector3(0, pos - (text1 * 0.5f), 0);
            pos -= text1;
            m_Text2.gameObject.transform.localPosition = new Vector3(0, pos - (text2 * 0.5f), 0);
            pos -= text2;
            m_TermButtonRoot.transform.localPosition = new Vector3(0, pos - (termButton * 0.5f), 0);
            pos -= termButton;
            m_Code.gameObject.transform.localPosition = new Vector3(0, pos - (code * 0.5f), 0);
            pos -= code;
            m_FgGInheritSprite.gameObject.transform.localPosition = new Vector3(0, pos - (fgGInheritButton * 0.5f), 0);
            pos -= fgGInheritButton;
            m_CodeInheritSprite.gameObject.transform.localPosition = new Vector3(0, pos - (codeInheritButton * 0.5f), 0);
            pos -= codeInheritButton;
            m_MailAddress.gameObject.transform.localPosition = new Vector3(0, pos - (mail * 0.5f), 0);
            pos -= mail;
            m_Password.gameObject.transform.localPosition = new Vector3(0, pos - (pass * 0.5f), 0);
            pos -= pass;

            // Scroll state and vertical bounds are recomputed after the children have moved, so
            // they match the new layout.
            m_ScrollView.ResetPosition();
            m_ScrollView.InitScrollBounds(false, true);

            // Taller content keeps the scroll position that ResetPosition gave it.
            if (windowHeight > total)
            {
                //センター位置（0.5）に固定
                m_ScrollBar.value = 0.5f;
            }
        }

        /// <summary>
        /// The parent objects are toggled, so each button's whole container appears or disappears
        /// with it.
        /// </summary>
        private void setButtonDisp(bool yesno, bool agree, bool close)
        {
            CSTransform.SetSafeActive(m_YesButton.transform.parent.gameObject, yesno);
            CSTransform.SetSafeActive(m_NoButton.transform.parent.gameObject, yesno);
            CSTransform.SetSafeActive(m_AgreeButton.transform.parent.gameObject, agree);
            CSTransform.SetSafeActive(m_CloseButton.transform.parent.gameObject, close);
        }

        /// <summary>
        /// The atlas is set before the sprite name so the name resolves in the intended atlas;
        /// assigning the same name to the button's normalSprite keeps its idle image in step with
        /// the displayed one.
        /// </summary>
        private void setYesNoButton()
        {
            m_YesButtonSprite.atlas = m_GenericAtlas;
            m_YesButton.button.normalSprite = m_YesButtonSprite.spriteName = "ibtn_d_yes";
            m_NoButtonSprite.atlas = m_GenericAtlas;
            m_NoButton.button.normalSprite = m_NoButtonSprite.spriteName = "ibtn_d_no";
        }

        private void setOkCancelButton()
        {
            m_YesButtonSprite.atlas = m_GenericAtlas;
            m_YesButton.button.normalSprite = m_YesButtonSprite.spriteName = "ibtn_d_ok";
            m_NoButtonSprite.atlas = m_GenericAtlas;
            m_NoButton.button.normalSprite = m_NoButtonSprite.spriteName = "ibtn_d_cancel";
        }

        /// <summary>
        /// Agree/disagree images come from the atlas taken from the term button sprite, unlike the
        /// yes/no and ok/cancel pairs, which use the generic atlas.
        /// </summary>
        private void setAgreeDisagreeButton()
        {
            m_YesButtonSprite.atlas = m_TitleMainAtlas;
            m_YesButton.button.normalSprite = m_YesButtonSprite.spriteName = "ibtn_d_agree";
            m_NoButtonSprite.atlas = m_TitleMainAtlas;
            m_NoButton.button.normalSprite = m_NoButtonSprite.spriteName = "ibtn_d_disagree";
        }

        /// <summary>
        /// Loads the web text named by a localized key and waits for it to finish loading. On
        /// success it keeps only the body part of the text, releases the handle either way, then
        /// shows the text dialog and waits until it closes. If loading does not succeed, terms
        /// stays empty and the dialog opens with an empty body.
        /// </summary>
        public static IEnumerator TermsOfUse(aSceneController parent_scene)
        {
            string terms = string.Empty;
            cWebText webtxt = parent_scene.ResourceManager.LoadWebText(Text.Get("WebText6"));
            while (webtxt.IsLoading)
            {
                yield return null;
            }

            if (webtxt.Success)
            {
                terms = stripHtml(webtxt.text);
            }
            
            webtxt.Release();

            cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen, false);

            cSceneControllerGenericMain generic_ui = parent_scene.GameManager.GenericUI;
            generic_ui.ShowTextDialog(Text.Get("TitleTermsTitle2"), terms, true);
            while (generic_ui.IsShowDialog)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns the characters between the end of the first &lt;body&gt; tag and the first
        /// &lt;/body&gt;; for example, "&lt;html&gt;&lt;body&gt;Hi&lt;/body&gt;&lt;/html&gt;" gives
        /// start 12 and end 14, so it returns "Hi".
        /// </summary>
        static private string stripHtml(string html)
        {
            int index1 = html.IndexOf("<body>") + "<body>".Length;

            int index2 = html.IndexOf("</body>");

            string summary = html.Substring(index1, index2 - index1);

            return summary;
        }
    }
}
