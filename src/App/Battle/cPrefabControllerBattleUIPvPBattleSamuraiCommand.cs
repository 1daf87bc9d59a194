/*
 * Shows one PvP command cut-in: a name label with a hex command icon under it. Create finds the
 * label and icon parent through the prefab's indexer. It then attaches a caller-supplied hex icon
 * object as a child controller, centred on the parent and scaled down. SetData updates the name
 * and icon only when the data object changes, and hides the icon for a fixed list of command IDs.
 * Play restarts the prefab's UIPlayTween forward and clears isFinish.
 */
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{
    public class cPrefabControllerBattleUIPvPBattleSamuraiCommand : aPrefabController
    {
        private GameObject m_IconParent;
        private UILabel m_CommandName;

        private cPrefabControllerCommonUIHexIcon m_UICommandIcon;
        private cCommandActionData m_CommandActionData;

        private UIPlayTween m_PlayTween;
        private bool m_isFinish = false;

        public bool isFinish
        {
            get { return m_isFinish; }
        }

        public cPrefabControllerBattleUIPvPBattleSamuraiCommand(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// Create clears m_CommandActionData to null, so the next SetData with any non-null data
        /// passes the equality check and applies.
        /// </summary>
        public void Create(bool is_enemy, GameObject hexIconObj)
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_PlayTween = Object.GetComponent<UIPlayTween>();

            m_IconParent = indexer.getGameObject("IconParent");
            m_CommandName = indexer.getComponent<UILabel>("Name");

            m_CommandActionData = null;
            m_CommandName.text = string.Empty;

            cResourceManager rm = cResourceManager.GetInstance();

            var ctr = new cPrefabControllerCommonUIHexIcon(this.ParentScene);
            rm.AttachPrefabUI(hexIconObj, ctr, eLayer.UI);

            m_UICommandIcon = ctr;
            // The icon is reparented under IconParent and its local position is zeroed, so it sits
            // at that parent's origin.
            m_UICommandIcon.setRootObject(m_IconParent, false);
            m_UICommandIcon.Object.transform.localPosition = Vector3.zero;
            this.AddChildPrefabController(m_UICommandIcon);
            // The two-argument Vector3 leaves z at 0, so the icon is 0.4 times its size in x and
            // y.
            m_UICommandIcon.Object.transform.localScale = new Vector3(0.4f, 0.4f);
        }

        public void SetData(cCommandActionData data)
        {
            // When SetData gets the data already shown, the label and icon are not touched again.
            if (m_CommandActionData == data)
            {
                return;
            }
            m_CommandActionData = data;

            m_CommandName.text = m_CommandActionData.Name;

            switch (m_CommandActionData.ID)
            {
                case eCommandAction.No570:
                case eCommandAction.No571:
                case eCommandAction.No572:
                case eCommandAction.No573:
                case eCommandAction.No574:
                case eCommandAction.No575:     //瀕死攻撃: 敵にも味方にも影響を与えないのでアイコンを出さない.
                case eCommandAction.No752:          // スタン対象サムライ
                case eCommandAction.No753:    
                case eCommandAction.No760:          // サムライへのバフ：他サムライはスルー
                case eCommandAction.No761:
                    CSTransform.SetSafeActive(m_IconParent, false);
                    break;
                // Every other command shows the icon. EnoughMP is forced to true before the icon
                // data is set.
                default:
                    CSTransform.SetSafeActive(m_IconParent, true);
                    m_UICommandIcon.EnoughMP = true;
                    m_UICommandIcon.setIconData(m_CommandActionData, null, false, true, false);
                    break;
            }
        }

        /// <summary>
        /// Clears isFinish and plays the tween forward.
        /// </summary>
        public void Play()
        {
            m_isFinish = false;
            m_PlayTween.Play(true);
        }

        public override void Awake()
        {
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;
        }
    }
}
