/*
 * Runs the title-screen data download screen. create loads and instantiates its prefab; execute
 * then shows it alongside a first-download panel or a headline web view, fades in, and either runs
 * the real download or simulates progress. After that it does mode-specific local data deletion
 * and resumption prompts, then hides. The downloader and the first-download panel report progress
 * through the SetProgress and DataCheckNow callbacks, and DataCheckProcess decides per manifest
 * whether to download. waitTap shows the finish button and blocks until Update reports a release,
 * and callers read the resumption flags once execute ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.App.Generic;

namespace Samurai.App.Title
{
    public class cPrefabControllerTitleUIDownloadMain : aPrefabController
    {
        private cMbUIParallelogramSprite m_Gauge;
        private UILabel m_ParcentLabel;
        private UILabel m_Filename;
        private UILabel m_Notice;
        private GameObject m_Back;
        private GameObject m_ButtonRoot;
        private cMbUIControlButton m_Button;
        private bool m_ButtonPress;

        /// <summary>
        /// These are set only by execute's AfterTutorial branch and stay false otherwise.
        /// </summary>
        public bool questResumption { get { return m_questResumption; } }
        public bool PvPResultResumption { get { return m_PvPResultResumption; } }
        public bool TowerResumption { get { return m_TowerResumption; } }
        public bool isWave { get { return m_isWave; } }

        private bool m_questResumption = false;
        private bool m_PvPResultResumption = false;
        private bool m_TowerResumption = false;
        private bool m_isWave = false;
            
        private cPrefabControllerTitleUIFirstDownload m_UIFirstDownload = null;
        /// <summary>
        /// Set by the caller before execute; if both are set, the first-download panel wins because
        /// every branch tests it first.
        /// </summary>
        public cPrefabControllerTitleUIFirstDownload UIFirstDownload { set { m_UIFirstDownload = value; } get { return m_UIFirstDownload; } }
        private cPrefabControllerGenericUIWebViewHeadline m_UIHeadline = null;
        public cPrefabControllerGenericUIWebViewHeadline UIHeadline { set { m_UIHeadline = value; } get { return m_UIHeadline; } }

        public cPrefabControllerTitleUIDownloadMain(aSceneController parentScene) : base(parentScene)
        {
        }


        /// <summary>
        /// Waits for the prefab bundle to load, instantiates it on the UI layer with this
        /// controller, then calls Unload(false) on the bundle handle.
        /// </summary>
        public IEnumerator create()
        {
            cAssetBundle ab = ResourceManager.Load("UI/Title/UIDownloadMain", false);
            while (ab.IsLoading)
            {
                yield return null;
            }

            ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);

            ab.Unload(false);
        }

        /// <summary>
        /// Download filter passed to doneForDataDownload; returns true when a manifest should be
        /// downloaded. On-memory entries and IgnoreDownload and OpMovie types always return false.
        /// BeforeTutorial accepts only missing BeforeTutorial entries. AfterTutorial accepts
        /// missing entries of the three tutorial types, or any entry in dlcManifests even if it
        /// exists (&amp;&amp; binds before ||). Other modes accept any missing entry. isExists is
        /// called only when the type test passes.
        /// </summary>
        public bool DataCheckProcess(int num, cDlcManifest DlcManifest, HashSet<cDlcManifest> dlcManifests, Func<bool> isExists )
        {
            if (DlcManifest.cache == eCacheType.OnMemory)
            {
                return false;
            }

            if (DlcManifest.downloadType == eDownloadType.IgnoreDownload)
            {
                return false;
            }

            if (DlcManifest.downloadType == eDownloadType.OpMovie)
            {
                return false;
            }

            if (SceneManager.GetValue("Mode") == "BeforeTutorial")
            {
                return (DlcManifest.downloadType == eDownloadType.BeforeTutorial) && (!isExists());
            }
            else if (SceneManager.GetValue("Mode") == "AfterTutorial")
            {
                return (DlcManifest.downloadType == eDownloadType.BeforeTutorial ||
                        DlcManifest.downloadType == eDownloadType.TutorialNow ||
                        DlcManifest.downloadType == eDownloadType.AfterTutorial) && (!isExists()) || dlcManifests.Contains(DlcManifest);
            }
            else
            {
                return (!isExists());
            }
        }

        /// <summary>
        /// Shows the finish notice and button and waits for a release. It then sets Finish on the
        /// first-download panel, or closes the headline web view and waits until it stops
        /// executing, re-enables sleep and fades out.
        /// </summary>
        private IEnumerator waitTap()
        {
            finish();

            // The press flag is cleared before waiting so a stale value cannot skip the wait.
            m_ButtonPress = false;
            while (!m_ButtonPress)
            {
                yield return null;
            }
            if (m_UIFirstDownload != null)
            {
                m_UIFirstDownload.Finish = true;
            }else if( m_UIHeadline != null )
            {
                m_UIHeadline.IsWebViewOpen = false;
                
                while( m_UIHeadline.Executing )
                {
                    yield return null;
                }
            }

            // Pairs with the DisableSleep in execute, so sleep stays off for the whole download.
            cUtility.EnableSleep();

            GenericUI.FadeOut(0f);
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }
        }

        public IEnumerator execute()
        {
            while (IsInitialize == false)
            {
                yield return null;
            }

            // The finish button is hidden up front; only finish, called from waitTap, shows it
            // again.
            CSTransform.SetSafeActive(m_ButtonRoot, false);

            Show();

            if (m_UIFirstDownload != null)
            {
                // With the first-download panel shown, the background and button root are hidden
                // behind it.
                CSTransform.SetSafeActive(m_Back, false);
                CSTransform.SetSafeActive(m_ButtonRoot, false);
                m_UIFirstDownload.Show();
            }else if( m_UIHeadline != null )
            {
                m_UIHeadline.Open();
            }
            
            // The fade-in and download wait until the resource manager reports initialized.
            while (ResourceManager.IsInitialize == false)
            {
                yield return null;
            }

            GenericUI.FadeIn(0f);
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            cUtility.DisableSleep();

            // When true, the real download runs; otherwise progress is only simulated, stepping
            // SetProgress from 0/10 to 10/10 over eleven frames.
            if (ResourceManager.editorDownloadUsedMode)
            {
                if (m_UIFirstDownload != null)
                {
                    // The panel's Download is awaited, but its Execute is started without waiting,
                    // so it runs alongside the main data download.
                    yield return cGameManager.StartCoroutine(m_UIFirstDownload.Download(this.SetProgress));
                    cGameManager.StartCoroutine(m_UIFirstDownload.Execute());
                }else if( m_UIHeadline != null )
                {
                    cGameManager.StartCoroutine(m_UIHeadline.Execute());
                }

                cDlcDownloader downloader = cDlcDownloader.Start(cDlcDownloader.eType.DataDownload);

                HashSet<cDlcManifest> dlcManifests = new HashSet<cDlcManifest>();

                if (SceneManager.GetValue("Mode") == "AfterTutorial")
                {
                    // In AfterTutorial, the gacha lineup is fetched on a worker thread that
                    // replaces dlcManifests, and execute polls it each frame; the set reaches
                    // DataCheckProcess, which then downloads those entries even if they exist.
                    Samurai.App.Home.cResourceLoader rl = new Samurai.App.Home.cResourceLoader();
                    cThread th = cThread.Start(() =>
                    {
                        dlcManifests = rl.GetGachaLineup();
                    });

                    while (th.Done == false)
                    {
                        yield return null;
                    }
                }

                // Start may return null, in which case the main download step is skipped.
                if (downloader != null)
                {
                    yield return cGameManager.StartCoroutine(downloader.doneForDataDownload(dlcManifests, this.DataCheckProcess, this.DataCheckNow, this.SetProgress));
                }
            }
            else
            {
                if (m_UIFirstDownload != null)
                {
                    yield return cGameManager.StartCoroutine(m_UIFirstDownload.Download(this.SetProgress));
                    cGameManager.StartCoroutine(m_UIFirstDownload.Execute());
                }
                else if (m_UIHeadline != null)
                {
                    cGameManager.StartCoroutine(m_UIHeadline.Execute());
                }
                for (int i = 0; i <= 10; i++)
                {
                    SetProgress(i, 10, string.Empty);
                    yield return null;
                }
            }

            if (SceneManager.GetValue("Mode") == "BeforeTutorial")
            {
                cDlcDownloader downloader = cDlcDownloader.Start(cDlcDownloader.eType.TutorialNow);

                if (downloader != null)
                {
                    // The tutorial download is started without waiting, so it continues while the
                    // tap wait runs.
                    cGameManager.StartCoroutine(downloader.doneTutorialNow());
                }

                // ローカルデータ削除 
                // マルチプレイ 
                cFieldData.DeleteLocalStrage(true);
                cFieldData.DeleteLocalStrageForMultiplay();

                yield return cGameManager.StartCoroutine(waitTap());
            }
            else if (SceneManager.GetValue("Mode") == "AfterTutorial")
            {
                // The deletion runs only while the table flag is not yet TutorialEnd; setting it
                // here makes later passes skip the deletion.
                if (ParamManager.TutorialTable.DataDownload != cTutorialTable.eDataDownload.TutorialEnd)
                {
                    ParamManager.TutorialTable.DataDownload = cTutorialTable.eDataDownload.TutorialEnd;
                    // ローカルデータ削除 
                    // マルチプレイ 
                    cFieldData.DeleteLocalStrage(true);
                    cFieldData.DeleteLocalStrageForMultiplay();
                }

                yield return cGameManager.StartCoroutine(waitTap());

                // The callback copies the quest-resumption outcome and wave flag into the fields
                // exposed to the caller.
                yield return cGameManager.StartCoroutine(cQuestResumptionHandler.QuestResumptionProcess((questResumption, isWave) =>
                {
                    m_questResumption = questResumption;
                    m_isWave = isWave;
                }));

                // PVPのローカルデータレスポンス表示
                cPvPResultData resuleData = new cPvPResultData();
                if (resuleData.CheckData() == true)
                {

                    GameManager.GenericUI.ShowYesNoDialog(Text.Get("PvPResultResumDialogTitle"), Text.Get("PvPResultResumDialogBody"),
                                                          (bool ok) =>
                                                          {
                                                              m_PvPResultResumption = ok;
                                                          }, 1);

                    while (GameManager.GenericUI.IsShowDialog) {
                        yield return null; 
                    }

                    // Accepting syncs time and player when needed and loads the generic menu;
                    // declining deletes the cached PvP result.
                    if (m_PvPResultResumption == true)
                    {
                        Samurai.Network.cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;

                        //SendPacketが失敗するので
                        if (!gameServer.checkSyncTime())
                            yield return cGameManager.StartCoroutine(gameServer.syncTime());
                        if (!gameServer.checkSyncPlayer())
                            yield return cGameManager.StartCoroutine(gameServer.syncPlayer());
                        yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
                    }
                    else
                    {
                        cPvPResultData.DeleteCache();
                    }
                }

                // タワーのローカルデータレスポンス表示
                m_TowerResumption = false;
                // The tower flag is reset first, so missing or disabled tower data leaves it
                // false.
                cTowerLocalSaveData towerData = ParamManager.Tower.LoadLocalStrage();
                if (towerData != null)
                {
                    if (towerData.m_Enable == true)
                    {
                        GameManager.GenericUI.ShowYesNoDialog(Text.Get("TowerResumptionDlgTitle"), Text.Get("TowerResumptionDlgContent"),
                                                              (bool ok) =>
                                                              {
                                                                  m_TowerResumption = ok;
                                                              }, 1);

                        while (GameManager.GenericUI.IsShowDialog)
                        {
                            yield return null;
                        }

                        if (m_TowerResumption == true)
                        {
                            Samurai.Network.cGameServer towerServer = cGameManager.GetInstance().ParamManager.GameServer;

                            //SendPacketが失敗するので
                            if (!towerServer.checkSyncTime())
                                yield return cGameManager.StartCoroutine(towerServer.syncTime());
                            if (!towerServer.checkSyncPlayer())
                                yield return cGameManager.StartCoroutine(towerServer.syncPlayer());

                            // Accepted tower data is written into the player parameters before the
                            // opened-tower data is reloaded.
                            towerData.writePlayerParam();
                            yield return cGameManager.StartCoroutine(ParamManager.loadOpenedTowerData());
                        }
                    }

                    // Declined or disabled saved tower data is deleted locally, and
                    // TowerEnd(false) is sent to the game server.
                    if (m_TowerResumption == false)
                    {
                        ParamManager.Tower.DeleteLocalStrage();
                        yield return cGameManager.StartCoroutine(ParamManager.GameServer.TowerEnd(false));
                    }
                }

            }
            else
            {
                yield return cGameManager.StartCoroutine(waitTap());
            }

            if (m_UIFirstDownload != null)
            {
                // Waits for the first-download panel to report Finished before hiding it; the
                // headline view is closed immediately.
                while (m_UIFirstDownload.Finished == false)
                {
                    yield return null;
                }
                m_UIFirstDownload.Hide();
            }
            else if (m_UIHeadline != null)
            {
                m_UIHeadline.Close();
            }

            Hide();
        }

        /// <summary>
        /// Called from waitTap to swap the notice text and reveal the tap button.
        /// </summary>
        public void finish()
        {
            m_Notice.text = Text.Get("TitleDataDownloadFinish");
            CSTransform.SetSafeActive(m_ButtonRoot, true);
        }

        public override void Awake()
        {
            cMbUIControlIndexer ind = this.Object.GetComponent<cMbUIControlIndexer>();

            m_Gauge = ind.getComponent<cMbUIParallelogramSprite>("Gauge");
            m_ParcentLabel = ind.getComponent<UILabel>("ParcentLabel");
            m_Filename = ind.getComponent<UILabel>("Filename");
            m_Notice = ind.getComponent<UILabel>("Notice");
            m_Back = ind.getGameObject("Back");
            m_ButtonRoot = ind.getGameObject("ButtonRoot");
            m_Button = ind.getComponent<cMbUIControlButton>("Button");

            ShowInit();
        }

        /// <summary>
        /// Progress callback for the data-check phase: the gauge shows num/max (3 of 12 gives
        /// 0.25), the label shows a fixed check text faded by alpha, and the percent label is
        /// cleared.
        /// </summary>
        public void DataCheckNow(int num, int max, float alpha)
        {
            m_Gauge.power = (float)num / max;
            m_Filename.text = Text.Get("TitleDataCheck");
            m_Filename.alpha = alpha;
            m_ParcentLabel.text = string.Empty;
        }

        /// <summary>
        /// Clamps num to max so the gauge never exceeds full; the percent is truncated, so 2 of 3
        /// gives 0.666 and "66%", and 12 of 10 becomes 10 of 10 and "100%".
        /// </summary>
        public void SetProgress(long num, long max, string filename)
        {
            if (num > max)
            {
                num = max;
            }

            float parcentage = (float)num / max;

            m_Gauge.power = parcentage;
            m_Filename.text = filename;
            m_Filename.alpha = 1.0f;
            m_ParcentLabel.text = ((int)(parcentage * 100)).ToString() + "%";
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Skips while uninitialized or while IsPlaying is true, so the press flag is sampled only
        /// when the screen is idle.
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

            // True only on frames where the button reports Release.
            m_ButtonPress = m_Button.State == eBtnState.Release;
        }
    }
}
