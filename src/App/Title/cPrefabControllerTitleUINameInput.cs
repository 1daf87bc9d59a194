/*
 * Runs the player-name dialog: execute shows it, clears the input and loops each frame until Sign
 * Up is released with a non-empty accepted name, then hides it and waits for the hide to finish.
 * UpdateShow is the single validation step; it runs when editing ends, after a random name is
 * filled in, and from SetUp, and it trims, filters and checks the text and enables or disables
 * Sign Up to match. Name returns the filtered text, which the title main controller sends to
 * sign-up.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;
using Samurai.Sound;

namespace Samurai.App.Title {
	/// <summary>
	/// 名前入力
	/// </summary>
	public class cPrefabControllerTitleUINameInput : aPrefabController {
		/// <summary>
		/// Saved text longer than this is cut to its first 8 characters; a 10-character entry keeps
		/// characters 0 to 7.
		/// </summary>
		private const int NAME_MAX = 8;
		private cMbUIControlButton	m_RandomButton;
		private cMbUIControlButton	m_SignUpButton;
		
		// プッシュ履歴
		private bool	m_RandomTap;
		private bool	m_SignUpTap;

		// ランダム記録
		int FamilyNameCount;
		int FirstNameCount;

		private UIInput		m_UIInput;
		private GameObject	m_DummyNameObj;
		private GameObject	m_ErrorTextObj;
		private UISprite	m_CheckMark;
		private bool m_isEditText;

		// 入力結果
		private string		m_InputRecord = string.Empty;

		//====================================================================================================
		//
		//
		//	パブリック関数
		//
		//
		//====================================================================================================
		//----------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerTitleUINameInput(aSceneController parentScene) : base(parentScene) {
				FamilyNameCount = int.Parse( Text.Get("FamilyNameCount") );
				FirstNameCount  = int.Parse( Text.Get("FirstNameCount") );
			}

		//----------------------------------------------------------------------
		/// <summary>
		/// 入力された名前
		/// </summary>
		public string Name {
			get { return m_InputRecord; }
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 実行
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator execute() {
			while (!IsInitialize) {
				yield return null;
			}

			Show();
			SetUp();
			cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen);
			while (true) {
				yield return null;
				
				// A selected-then-deselected input marks the end of an edit, and UpdateShow runs
				// once at that moment rather than on every keystroke.
				if(m_UIInput.isSelected){
					m_isEditText = true;
				}
				if(m_isEditText && !m_UIInput.isSelected){
					UpdateShow();
					m_isEditText = false;
				}
				
				// 登録
				if (m_SignUpTap) {
					if (Name != string.Empty) {
						break;
					}
				}
				// ランダム
				else if(m_RandomTap){
					string name = nameRandom();
					// Setting both value and savedAs makes the random name count as submitted text
					// for UpdateShow.
					m_UIInput.value = name;
					m_UIInput.savedAs = name;
					UpdateShow();
				}
			}
			Hide();
			
			// Waits for the hide to complete so the caller resumes with the panel gone.
			while (IsPlaying) {
				yield return null;
			}
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		public void SetUp() {
			m_UIInput.savedAs = string.Empty;
			m_UIInput.value = string.Empty;
			m_InputRecord = string.Empty;
			UpdateShow();
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// 入力内容を修正
		/// </summary>
		public void UpdateShow() {

			// When the saved text matches the last accepted record but the displayed value
			// differs, the display is restored from savedAs and no revalidation runs.
			if (m_InputRecord == m_UIInput.savedAs && m_UIInput.value != m_UIInput.savedAs){
				m_UIInput.value = m_UIInput.savedAs;
				return;
			}

			// 名前の文字数制限
			if (m_UIInput.savedAs.Length > NAME_MAX) {
				m_UIInput.savedAs = m_UIInput.savedAs.Remove(NAME_MAX);
				m_UIInput.value = m_UIInput.savedAs;
			}

			// 入力された文字列の記録
			m_InputRecord = m_UIInput.savedAs;

			//入力された文字列から禁則文字を取り除く
			m_InputRecord = Utility.ExclusionString(m_InputRecord);

			//禁則文字を除いて判定
			m_UIInput.value = m_InputRecord;

			// 不適切な名前のチェック
			bool isIllegal = false;
			// The legality check runs on the filtered text, after excluded characters have been
			// removed.
			isIllegal = Utility.isContainIllegalString(m_InputRecord);
			
			//半角・全角空白のみの名前を弾く
			string checkName = m_InputRecord;
			checkName = checkName.Replace(" ",string.Empty);
			checkName = checkName.Replace("　",string.Empty);
			
			// 入力判定
			if (isIllegal || m_InputRecord == string.Empty || checkName == string.Empty) {
				m_SignUpButton.Mode = eBtnInputMode.Disable;
			}
			else {
				m_SignUpButton.Mode = eBtnInputMode.Enable;
			}
			CSTransform.SetSafeActive(m_ErrorTextObj, isIllegal);
			
			// The check mark is hidden for empty or blank text, shown as a red cross for an
			// illegal name and a white tick otherwise; the error text above follows isIllegal
			// alone.
			if (m_InputRecord == string.Empty || checkName == string.Empty) {
				CSTransform.SetSafeActive(m_CheckMark.gameObject, false);
			}else{
				CSTransform.SetSafeActive(m_CheckMark.gameObject, true);
				
				if(isIllegal){
					m_CheckMark.spriteName = "st_icon_cross";
					m_CheckMark.color = new Color(1f, 0.1255f, 0.608f);
				}else{
					m_CheckMark.spriteName = "st_icon_tick";
					m_CheckMark.color = new Color(1f, 1f, 1f);
				}
			}
			//演出側修正
			m_UIInput.UpdateLabel ();
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		public override void Awake() {
			Samurai.UI.cMbUIControlIndexer cUIControlIndexer = gameObject.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_RandomButton        = cUIControlIndexer.getGameObject("Random").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_SignUpButton        = cUIControlIndexer.getGameObject("SignUp").GetComponent<Samurai.UI.cMbUIControlButton>();

			m_UIInput     = cUIControlIndexer.getGameObject("Input").GetComponent<UIInput>();
           
			m_ErrorTextObj     = cUIControlIndexer.getGameObject("ErrorText");
			m_CheckMark     = cUIControlIndexer.getComponent<UISprite>("CheckMark");
			ShowInit();
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start() {
			InitializeEnd();
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update() {
			if (!IsInitialize) return; 
			if (IsPlaying) return;
			m_RandomTap          = (m_RandomButton.State == eBtnState.Release);
			m_SignUpTap          = (m_SignUpButton.State == eBtnState.Release);
		}

		/// <summary>
		/// ランダムな名前を生成する
		/// </summary>
		private string nameRandom() {
		
			//最初は苗字、最後が下の名前
			int familyIndex = Random.Range(0, FamilyNameCount)+1;
			// Random.Range with integer bounds excludes the upper bound, so indices run from 1 to
			// the count; with a count of 50, a roll of 6 gives index 7 and the key
			// "FamilyName007".
			string familyNameKey = string.Format("FamilyName{0:000}", familyIndex);
			
			int firstNameIndex = Random.Range(0, FirstNameCount)+1;
			string firstNameKey = string.Format("FirstName{0:000}", firstNameIndex);
			
			return Text.Get(familyNameKey) + Text.Get(firstNameKey);
		}
		
	}
}
