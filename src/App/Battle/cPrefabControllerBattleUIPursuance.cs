/*
 * Plays a character-specific pursuit cut-in and then a Yes/No dialog for it. Create loads the
 * character's pursuit atlas and only then instantiates the UI prefab, because Awake reads that
 * character and atlas to re-skin the dialog figure and to fill the title colour and text.
 * playCutIn shows the cut-in root and starts the Animation. Update then sets IsFinished once that
 * animation stops. openDialog swaps to the dialog, waits for a button, stores the answer in
 * DialogResult and starts the close tween. OnDestroy detaches the atlas from the sprite and
 * releases it on the character.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{
    public class cPrefabControllerBattleUIPursuance : aPrefabController
    {
        /// <summary>
        /// Used twice: as the key for looking up the atlas size, and as the sprite name set on the
        /// figure.
        /// </summary>
        const string    SPRITE_NAME = "all";

        /// <summary>
        /// Tween group ids passed to m_tween.Play. The dialog open uses 200 and the close uses 201.
        /// </summary>
        const int TWEEN_GROUP_DIALOGOPEN = 200;
        const int TWEEN_GROUP_DIALOGCLOSE = 201;

        /// <summary>
        /// Reset to false by playCutIn. Set to true by Update once the cut-in animation has
        /// stopped.
        /// </summary>
        private bool   m_Finished;
        /// <summary>
        /// Stays false until playCutIn. This keeps checkAnimationFinished from reporting an idle,
        /// never-played animation as finished.
        /// </summary>
        private bool   m_started;

        private Samurai.App.Common.cKunoichi    m_Kunoichi;
        /// <summary>
        /// Fetched lazily in checkAnimationFinished, separately from m_Animation, which Awake
        /// fetches.
        /// </summary>
        private UnityEngine.Animation           m_animation;

        private cMbUIControlIndexer m_Indexer;
        private cMbUIControlIndexer m_IndexerDialog;

        private UISprite    m_DlgFigure;

        private UISprite    m_TitleBG;
        private UILabel     m_TitleLabel;

        private UnityEngine.Animation  m_Animation;

        private UnityEngine.GameObject          m_CutInRoot;
        private UnityEngine.GameObject          m_DialogRoot;
        private cMbUIControlButton              m_ButtonYes;
        private cMbUIControlButton              m_ButtonNo;

        private cMbUIInOutAnimationTween        m_tween;

        /// <summary>
        /// True when Yes ended the last openDialog, false when No did.
        /// </summary>
        private bool    m_DialogResult;

        public bool DialogResult
        {
            get { return m_DialogResult; }
            set { m_DialogResult = value; }
        }

        public cPrefabControllerBattleUIPursuance(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// Coroutine. The atlas load is awaited before the prefab is instantiated, because Awake
        /// uses m_Kunoichi's atlas and size.
        /// </summary>
        public IEnumerator Create(Samurai.App.Common.cKunoichi kunoichi)
        {
            cResourceManager rm = this.ParentScene.ResourceManager;

            m_Kunoichi = kunoichi;

            yield return cGameManager.StartCoroutine(m_Kunoichi.loadPursuitAtlas(false));

            cAssetBundle b = rm.Load("UI/Battle/tuigeki");
            // Polls once per frame until the bundle finishes loading.
            while (b.IsLoading) { yield return null; }

            rm.InstantiatePrefabUI(b.Object, this, eLayer.UI, string.Empty);

            // The bundle is unloaded as soon as the prefab instance exists.
            b.Unload();
        }

        /// <summary>
        /// Free aspect lets width and height be set independently. The float size is truncated, so
        /// 255.7 becomes 255.
        /// </summary>
        private void changeAtlas(UISprite tgt, UIAtlas atlas, Vector2 size)
        {
            tgt.atlas = atlas;
            tgt.spriteName = SPRITE_NAME;
            tgt.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            tgt.width = (int)size.x;
            tgt.height = (int)size.y;
        }

        public override void Awake()
        {
            m_Animation = Object.GetComponent<UnityEngine.Animation>();
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_CutInRoot = m_Indexer.getGameObject("obj_root");
            m_DialogRoot = m_Indexer.getGameObject("Dialog");
            m_tween = Object.GetComponent<cMbUIInOutAnimationTween>();

            m_IndexerDialog = m_Indexer.getComponent<cMbUIControlIndexer>("Dialog");
            m_DlgFigure = m_IndexerDialog.getComponent<UISprite>("chara");

            Vector2 size = m_Kunoichi.getPursuitAtlasSize(SPRITE_NAME);
            UIAtlas atlas = m_Kunoichi.getPursuitAtlas();

            // The figure sprite is optional and is skipped when absent. The lookups after this are
            // used without null checks.
            if (m_DlgFigure != null)
            {
                this.changeAtlas(m_DlgFigure, atlas, size);
            }

            m_ButtonYes = m_IndexerDialog.getComponent<cMbUIControlButton>("BtnYes");
            m_ButtonNo = m_IndexerDialog.getComponent<cMbUIControlButton>("BtnNo");

            m_TitleBG = m_IndexerDialog.getComponent<UISprite>("TitleBG");

            Color color;
            // The text key is built from the character ID, padded to three digits, so ID 7 gives
            // "BattleMainPursuitColor007". If the text does not parse as an HTML colour, TitleBG
            // keeps its prefab colour.
            if(ColorUtility.TryParseHtmlString(Text.Get(string.Format("BattleMainPursuitColor{0:000}", (int)m_Kunoichi.ID)) ,out color))
            {
                m_TitleBG.color = color;
            }

            m_TitleLabel = m_IndexerDialog.getComponent<UILabel>("TitleLabel");
            m_TitleLabel.text = Text.Get(string.Format("BattleMainPursuitSerif{0:000}", (int)m_Kunoichi.ID));

            // Both roots are hidden first and then only the cut-in root is re-enabled, so the
            // dialog starts hidden.
            CSTransform.SetSafeActive(m_CutInRoot, false);
            CSTransform.SetSafeActive(m_DialogRoot, false);

            CSTransform.SetSafeActive(m_CutInRoot, true);

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void OnDestroy()
        {
            // The sprite's atlas reference is cleared before the character releases the atlas.
            if (m_DlgFigure != null)
            {
                m_DlgFigure.atlas = null;
            }

            if (m_Kunoichi != null)
            {
                m_Kunoichi.releasePursuitAtlas();
            }
            // Clearing the reference makes any later OnDestroy call skip the release.
            m_Kunoichi = null;
        }

        public override void Show(float delay = 0f)
        {
            base.Show(delay);
        }

        public override void Update()
        {
            // The finish check waits until initialization has ended.
            if (!this.IsInitialize) return;

            if (this.checkAnimationFinished())
            {
                m_Finished = true;
            }
        }

        private void TweenCallback()
        {
            m_Finished = true;
        }

        public bool IsFinished
        {
            get { return m_Finished; }
        }

        private bool checkAnimationFinished()
        {
            // Before playCutIn there is nothing to wait for.
            if (!m_started)
            {
                return false;
            }

            if (m_animation == null)
            {
                // On the first check the component is fetched and "not finished" is returned, so
                // completion is reported one frame later at the earliest.
                m_animation = Object.GetComponent<UnityEngine.Animation>();
                return false;
            }

            return !m_animation.isPlaying;
        }

        /// <summary>
        /// Completion is seen through IsFinished, which Update sets once the Animation stops
        /// playing.
        /// </summary>
        public void playCutIn()
        {
            Show();

            CSTransform.SetSafeActive(m_CutInRoot, true);
            CSTransform.SetSafeActive(m_DialogRoot, false);


            m_Animation.Play();
            // Cleared after Play so that a true value from an earlier run does not carry over.
            m_Finished = false;

            m_started = true;
        }

        /// <summary>
        /// Coroutine that ends only when Yes or No is pressed. The caller reads DialogResult
        /// afterwards.
        /// </summary>
        public IEnumerator openDialog(cMbActorControllerCommonKunoichi actor)
        {
            CSTransform.SetSafeActive(m_CutInRoot, false);
            CSTransform.SetSafeActive(m_DialogRoot, true);
            m_tween.Play(TWEEN_GROUP_DIALOGOPEN);

            // The open tween gets one frame before Show and the voice and sound effect start.
            yield return null;
            
            this.Show();
            actor.OnPlayVoice(Constants.KUNOICHI_VOICE_PURSUIT);
            this.ParentScene.SoundManager.PlaySE("se504");

            bool ret = false;
            while (true)
            {
                // Yes is checked first, so if both report Pressed in the same frame the result is
                // true.
                if (m_ButtonYes.Pressed)
                {
                    ret = true;
                    break;
                }

                if (m_ButtonNo.Pressed)
                {
                    ret = false;
                    break;
                }

                yield return null;
            }

            m_DialogResult = ret;
            // The close tween is started but not awaited.
            m_tween.Play(TWEEN_GROUP_DIALOGCLOSE);
        }
    }
}
