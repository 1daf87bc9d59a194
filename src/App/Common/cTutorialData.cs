/*
 * Describes one tutorial entry read from binary data and builds the text keys and resource paths
 * for it. The constructor flag decides whether the ID belongs to the first tutorial set or the
 * part tutorial set. That choice sets which ID property returns a real value and whether the label
 * prefix is tf_ or tp_. Up to eight pages each hold text, an image or both. loadAtlas must finish
 * as a coroutine before getAtlas returns images, and releaseAtlas frees them again.
 */
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common {
	public class cTutorialData {
		const string FirstLabel = "tf_{0:000}_";
		const string PartLabel = "tp_{0:000}_";

		const int DocumentMax = 8;

		private	bool					m_FirstFlag;
		private	int						m_ID;
		private	bool					m_Open;
		private	bool					m_Message;
		private	eTutorialItem[]			m_Document;
		private	ushort					m_Voice;
		private	cUIAtlas[]				m_Atlas;

		public	cTutorialData(bool flag) {
			m_FirstFlag = flag;
			m_Document = new eTutorialItem[DocumentMax];
			m_Atlas = new cUIAtlas[DocumentMax];
		}

		/// <summary>
		/// Reads an open byte, a message byte, eight page-kind bytes and then a ushort voice
		/// number.
		/// </summary>
		public	void		load(int id, cBinaryReader reader) {
			m_ID = id;
			// Only a byte equal to 1 counts as true.
			m_Open		= (reader.getByte() == 1);
			m_Message	= (reader.getByte() == 1);
			for(int i = 0; i < DocumentMax; i++) {
				m_Document[i]		= (eTutorialItem)reader.getByte();
			}
			m_Voice = reader.getUShort();
		}

		public	eFirstTutorial	FirstTutorialID {
			get { return (!m_FirstFlag)? eFirstTutorial.None : (eFirstTutorial)m_ID; }
		}

		public	ePartTutorial	PartTutorialID {
			get { return (m_FirstFlag)? ePartTutorial.None : (ePartTutorial)m_ID; }
		}

		public	bool	IsOpen {
			get { return m_Open; }
		}

		private	string	Label {
			// The ID is zero-padded to three digits. For example, first tutorial 5 gives tf_005_,
			// so its title key is Tutorial_tf_005_Title and its first page text key is
			// Tutorial_tf_005_1.
			get { return string.Format((!m_FirstFlag)? PartLabel : FirstLabel, m_ID); }
		}

		/**
		*	見出し文字列の取得
		*/
		public	string	getTitle() {
			string label = "Tutorial_" + Label + "Title";
			return Text.Get(label);
		}

		/**
		*	解説文章の取得
		*/
		public	string	getMessage() {
			if(m_Message) {
				string label = "Tutorial_" + Label + "Msg";
				return Text.Get(label);
			} else {
				return null;
			}
		}

		/**
		*	サウンドの取得
		*/
		public	string	getVoice() {
			// 0 means no voice. Any other number is zero-padded to four digits in the clip name.
			if(m_Voice == 0) {
				return null;
			} else {
				return string.Format("npc_komainu_tutorial_{0:0000}", m_Voice);
			}
		}

		/**
		*	画像か文章の取得
		*/
		public	bool	getPage(int page) {
			// True when the page index is in range and the page holds any content.
			if(page < 0 || page >= DocumentMax) {
				return false;
			}
			if(m_Document[page] == eTutorialItem.None) {
				return false;
			}
			return true;
		}

		public	string	getText(int page) {
			if(page < 0 || page >= DocumentMax) {
				return null;
			} else if(m_Document[page] == eTutorialItem.Text || m_Document[page] == eTutorialItem.Both) {
				// Pages are stored from index 0, but the keys count from 1.
				string label = "Tutorial_" + Label + (page + 1);
				return Text.Get(label);
			} else {
				return null;
			}
		}

		public	UIAtlas	getAtlas(int page) {
			if(page < 0 || page >= DocumentMax) {
				return null;
			}
			return (m_Atlas[page] != null)? m_Atlas[page].UIAtlas : null;
		}
		/**
		*	リソース読み込みコルーチン
		*/
		public	IEnumerator	loadAtlas() {
			cResourceManager	rm = cGameManager.GetInstance().ResourceManager;
			for(int i = 0; i < DocumentMax; i++) {
				if(m_Atlas[i] != null) {
					continue;
				}
				// Only image pages load, from Actor2D/TutorialImage/<label><n>/<label><n>. Pages
				// that are already loaded are skipped, so running this again only fills the gaps.
				if(m_Document[i] == eTutorialItem.Image || m_Document[i] == eTutorialItem.Both) {
					string label = Label + (i + 1);
					cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(
						"Actor2D/TutorialImage/" + label + "/" + label, false);
					while(sync.IsLoading) {
						yield return null;
					}
					m_Atlas[i] = sync.UIAtlas;
					// The loader is released once its atlas has been taken. The atlas itself stays
					// held until releaseAtlas.
					sync.Release();
				}
			}
		}

		/**
		*	リソース解放
		*/
		public	void	releaseAtlas() {
			for(int i = 0; i < DocumentMax; i++) {
				if(m_Atlas[i] != null) {
					m_Atlas[i].Release();
					m_Atlas[i] = null;
				}
			}
		}
	}
}
