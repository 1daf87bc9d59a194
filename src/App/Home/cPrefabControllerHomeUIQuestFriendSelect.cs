/*
 * Runs the guest-friend selection list for a quest. It can show up to ten friends, each with a
 * samurai thumbnail, plus a fixed "no guest" entry in a scrolling grid. create loads the item and
 * list prefabs and builds all eleven rows from one template. Each execute fetches the friend list
 * once per instance, fills the rows and then polls input every frame until a choice is made. It
 * reports Result and Friend when it ends. The externally supplied Menu handles back, kunoichi and
 * common-menu presses. Closing runs as a pooled finish coroutine, and the next execute waits for
 * it through IsFinishPlaying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home {

    public class cPrefabControllerHomeUIQuestFriendSelect : aPrefabController {

        private const int FriendMax = 10;

        private cPrefabControllerHomeUIQuestFriendItem[] m_Item;
        private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;

        private cPrefabControllerHomeUIQuestFriendItem m_NoGuestItem;

        private BoxCollider m_DragScrollView;
        private UIGrid m_Grid;
        private UIScrollView m_ScrollView;

        private cFriend m_Friend;
        private List<cFriend> m_FriendList;

        private cPrefabControllerHomeUICommonQuestMenu m_Menu;
        private eQuestCommonResult m_Result;

        private cMbUIControlButton m_ChangeButton;

        private bool m_NoGuestPress;
        private bool m_ChangePress;
        private bool m_IsCommentMode;

        private cThumbAtlasManager m_ThumbManager;

        ArrayList m_CoroutineFinish = new ArrayList();

        public cPrefabControllerHomeUIQuestFriendSelect(aSceneController parentScene) : base(parentScene) {
            this.m_Item = new cPrefabControllerHomeUIQuestFriendItem[FriendMax];
            this.m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[FriendMax];
        }

        public eQuestCommonResult Result {
            get { return this.m_Result; }
        }

        public IEnumerator create() {
            cResourceManager rm = this.ParentScene.ResourceManager;

            cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(this.ParentScene, this.m_SamuraiThumb, eLayer.UI_Over, 1.0f));
            // The binder keeps both bundles loading together and is released once both prefabs are
            // instantiated.
            cAssetBundleBinder binder = rm.LoadBinder("UI/Home", "UIQuestFriendItem", "UIQuestFriendSelect");
            while(binder.IsLoading) { yield return null; }
            {
                cAssetBundle ab    = rm.Load("UI/Home/UIQuestFriendItem");
                while(ab.IsLoading) { yield return null; }
                GameObject go = (GameObject) GameObject.Instantiate(ab.Object);
                // The template copy is deactivated before it is used as the source for all eleven
                // row controllers. It is destroyed once they exist.
                CSTransform.SetSafeActive(go, false); // 一時後で、同じメソッドからPrefabControllerを生成する。
                for(int i=0; i<FriendMax; i++) {
                    this.m_Item[i] = new cPrefabControllerHomeUIQuestFriendItem(this.ParentScene);
                    rm.InstantiatePrefabUI(go, this.m_Item[i], eLayer.UI_Over);
                }
                this.m_NoGuestItem = new cPrefabControllerHomeUIQuestFriendItem(this.ParentScene);
                rm.InstantiatePrefabUI(go, this.m_NoGuestItem, eLayer.UI_Over);
                ab.Unload(false);
                GameObject.Destroy(go);
            }

            {
                cAssetBundle ab    = rm.Load("UI/Home/UIQuestFriendSelect");
                while(ab.IsLoading) { yield return null; }
                rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
                ab.Unload(false);
            }
            binder.Release();

            for(int i=0; i<FriendMax; i++) {
                this.m_Item[i].setSamuraiThumb(this.m_SamuraiThumb[i]);
                this.m_Item[i].addTo(this.m_ScrollView, this.m_Grid);
            }
            // The no-guest row has no samurai thumbnail.
            this.m_NoGuestItem.setSamuraiThumb(null);
            this.m_NoGuestItem.addTo(this.m_ScrollView, this.m_Grid);

            yield return null;
        }

        public override void OnDestroy() {
            for(int i=0; i<FriendMax; i++) {
                this.m_Item[i].Destroy();
                this.m_SamuraiThumb[i].Destroy();
            }

            this.m_NoGuestItem.Destroy();
        }

        public IEnumerator execute() {
            // 終了処理の完了を待つ.
            while(this.IsFinishPlaying) { yield return null; }

            // The list is fetched only on the first execute; later runs reuse the cached list.
            if(this.m_FriendList == null) {
                this.m_FriendList = new List<cFriend>();  // 友達リストの取得.
                cGameServer server = this.GameManager.ParamManager.GameServer;
                yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Quest, this.m_FriendList));
            }

            // 取得した友達リスト分を更新する.
            for(int i=0; i<this.m_FriendList.Count; i++) {
                // Friends past FriendMax are never displayed; with 13 friends only entries 0-9 get
                // rows.
                if(i >= FriendMax) {
                    break;
                }
                this.m_Item[i].setFriend(this.m_FriendList[i]);
                this.m_SamuraiThumb[i].setSamurai(this.m_FriendList[i].Samurai, eSamuraiThumbType.None);
                this.m_Item[i].Show();
            }
            this.m_NoGuestItem.Show();
            this.Show(0.0f);

            this.m_Grid.Reposition();
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds();

            if(this.ParentScene.GenericUI.IsFadeShow()) {
                this.ParentScene.GenericUI.FadeIn(0.0f);
            }

            // Handed the thumbnails and the drag collider, which it receives as scroll-related
            // input.
            this.m_ThumbManager = new cThumbAtlasManager();
            this.m_ThumbManager.add(this.m_SamuraiThumb, this.m_DragScrollView);
            cGameManager.StartCoroutine(this.m_ThumbManager.execute());

            for(int i=0; i<this.m_FriendList.Count; i++) {
                if(i >= FriendMax) {
                    break;
                }
                this.m_SamuraiThumb[i].Show();
            }

            this.m_Friend = null;
            // The loop ends either when a friend row press sets m_Friend or through one of the
            // explicit breaks.
            while(this.m_Friend == null) {
                yield return null;

                // Nothing is handled until Menu has been assigned.
                if(this.m_Menu == null) { continue; }
                // While the generic menu is open, only its scene change or kunoichi change is
                // handled.
                if(this.GenericUI.IsGenericMenuShow) {
                    // ジェネリックメニューを出しているときは、ジェネリックメニューの処理に関する物だけとる.
                    this.m_Menu.NextScene = this.GenericUI.GetNextSceneName();
                    if(this.GenericUI.NextIsKunoichiDetail) {
                        // くのいち詳細へ飛ぶ場合はセーフチェンジ.
                        this.m_Result = eQuestCommonResult.SafeSceneChange;
                        break;
                    }
                    if(this.m_Menu.NextScene != string.Empty) {
                        // ジェネリックメニューからのシーンの場合はメニューを返す.
                        this.m_Result = eQuestCommonResult.Exit;
                        break;
                    }

                    //くのいち切り替えがあったら削除しなければならない.
                    cSceneControllerHomeQuestSelect parent = (cSceneControllerHomeQuestSelect) this.ParentScene;
                    // A kunoichi change must be applied before the list can continue.
                    if(parent.CheckChangeKunoichi()) {
                        yield return cGameManager.StartCoroutine(parent.ChangeKunoichi());
                    }
                    continue;
                }

                if(this.m_Menu.BackPress) {
                    this.m_Result = eQuestCommonResult.Prev;
                    break;
                }
                if(this.m_Menu.KunoichiPress) {
                    this.GenericUI.ShowGenericMenu_OpenKunoichiList();
                    continue;
                }
                if(this.m_Menu.MenuPress) {
                    // 共通メニューを開く.
                    this.GenericUI.ShowGenericMenu();
                    continue;
                }

                // index follows the position in m_Item, so it matches m_FriendList as long as only
                // filled rows can be pressed.
                int index = 0;
                foreach(cPrefabControllerHomeUIQuestFriendItem item in this.m_Item) {
                    if(item.Press) {
                        this.m_Friend = this.m_FriendList[index];
                        this.m_Result = eQuestCommonResult.Next;
                        // This break leaves only the foreach; the while loop then ends because
                        // m_Friend is no longer null.
                        break;
                    }
                    if(item.SamuraiPress) {
                        // A friend whose samurai type is None is fetched again by ID. The first
                        // returned entry then replaces both the cached list entry and the row's
                        // friend before the detail view opens.
                        if(this.m_FriendList[index].Samurai.SamuraiType == eSamuraiType.None) {
                            List<cFriend> novice = new List<cFriend>();
                            cGameServer server = this.GameManager.ParamManager.GameServer;
                            yield return cGameManager.StartCoroutine(server.getFriend(this.m_FriendList[index].ID, novice));
                            this.m_FriendList[index] = item.Friend = novice[0];
                        }

                        cSceneControllerHomeQuestSelect parent = (cSceneControllerHomeQuestSelect) this.ParentScene;
                        List<aPrefabController> caller = new List<aPrefabController>();
                        caller.Add(this);
                        yield return cGameManager.StartCoroutine(parent.ExecuteUnitDetail(caller, item.Samurai));
                        // After the detail view closes, selection continues on the next frame.
                        break;
                    }
                    ++index;
                }

                if(this.m_NoGuestItem.Press) {
                    // An explicit break is needed here because a null m_Friend would not end the
                    // loop.
                    this.m_Friend = null;
                    this.m_Result = eQuestCommonResult.Next;
                    break;
                }
 
                if(this.m_ChangePress) {
                    // コメント表示の切り替え.
                    this.m_IsCommentMode = ! this.m_IsCommentMode;
                    foreach(cPrefabControllerHomeUIQuestFriendItem item in this.m_Item) {
                        item.change(this.m_IsCommentMode);
                    }
                    continue;
                }
            }
            // Pools finish so that IsFinishPlaying reports it, and runs it once so it starts this
            // frame.
            cCoroutine.Pool(this.finish(), this.m_CoroutineFinish);
            cCoroutine.Run(this.m_CoroutineFinish);
        }

        private IEnumerator finish() {
            // Exit and SafeSceneChange fade the whole screen out. Prev and Next only wait for this
            // panel's hide animation.
            if((this.m_Result != eQuestCommonResult.Prev) && (this.m_Result != eQuestCommonResult.Next)) {
                // 前画面か次の画面でない時だけフェード.
                this.GenericUI.FadeOut(0.0f);
                while(this.GenericUI.IsFadePlaying) { yield return null; }

                this.Hide(0.0f);
            } else {
                this.Hide(0.0f);
                while(this.IsPlaying) { yield return null; }
            }

            this.m_NoGuestItem.Hide(0.0f);
            yield return cGameManager.StartCoroutine(this.m_ThumbManager.finish());
            // Hides only the rows that execute filled, using the same FriendMax cap.
            for(int i=0; i<this.m_FriendList.Count; i++) {
                if(i >= FriendMax) {
                    break;
                }
                this.m_Item[i].Hide(0.0f);
                this.m_SamuraiThumb[i].Hide(0.0f);
            }
        }
        public bool IsFinishPlaying    { get { return cCoroutine.Run(this.m_CoroutineFinish); } }
        public IEnumerator WaitFinish() { while(this.IsFinishPlaying) { yield return null; } }

        public override void Awake() {
            cMbUIControlIndexer idxUI = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Grid = idxUI.getGameObject("Grid").GetComponent<UIGrid>();
            this.m_ScrollView = idxUI.getGameObject("ScrollView").GetComponent<UIScrollView>();
            this.m_ChangeButton = idxUI.getGameObject("Change").GetComponent<cMbUIControlButton>();
            this.m_DragScrollView = idxUI.getGameObject("DragScrollView").GetComponent<BoxCollider>();
            this.ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();
        }

        public override void Update() {
            if(this.IsInitialize == false) {
                return;
            }
            if(this.IsPlaying) {
                return;
            }

            // チェック.
            this.m_ChangePress = this.m_ChangeButton.State == eBtnState.Release;
        }


        public cFriend Friend {
            get { return this.m_Friend; }
        }

        /// <summary>
        /// Must be set before execute can react to any press.
        /// </summary>
        public cPrefabControllerHomeUICommonQuestMenu Menu {
            get { return this.m_Menu; }
            set { this.m_Menu = value; }
        }
    }
}
