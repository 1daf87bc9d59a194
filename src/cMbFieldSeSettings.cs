/*
 * Plays a sound effect when the animator reaches a configured state, after play() arms it. Start
 * stores a hash of each entry's state name. play() arms a flag unless a camera is set and farther
 * away than m_SeLength. While armed, Update compares the current layer-0 state with each entry,
 * plays the first match and disarms. If no state matches, the flag stays armed and the check
 * repeats every frame.
 */
using UnityEngine;
using Samurai.Sound;

namespace Samurai
{
	namespace App
	{
	[System.Serializable]
	[AddComponentMenu ("Samurai/Field/SeSettings") ]
	public class cMbFieldSeSettings : aMb
	{
		private cMbFieldSeSettings(){}
		
		[System.Serializable]
		public class cSePlay {
			public string State { get { return m_State; } set { m_State = value; } }
			public string Se { get { return m_Se; } set { m_Se = value; } }
			public void setHash(int hash){ m_Hash = hash;}
			public int getHash(){ return m_Hash;}
			
			private int m_Hash;
			public string m_State;
			public string m_Se;
			
		};
		
		/// <summary>
		/// Maximum camera distance, in world units, at which play() arms the effect; an exact match
		/// of the limit still plays.
		/// </summary>
		public float m_SeLength = 5.0f;
		public cSePlay[] m_SePlayList;
		bool m_PlayFlag = false;
		
		private cSoundManager m_SoundManager;
		private Animator m_Animator;
		private GameObject m_CameraObject = null;
		
		public void play(){
			if(m_CameraObject != null){
				float Distance = Vector3.Distance( this.gameObject.transform.position, m_CameraObject.transform.position );
				if( Distance > m_SeLength ){
					return;
				}
			}
			m_PlayFlag = true;
		}
		
		public void setCameraObject(GameObject obj){
			m_CameraObject = obj;
		}
		// Use this for initialization
		public void Start ()
		{
			m_Animator = this.gameObject.GetComponent<Animator>();
			m_SoundManager = cGameManager.GetInstance().SoundManager;
			foreach(cSePlay seplay in m_SePlayList){
				if(seplay == null){
					continue;
				}
				// The hash is compared with fullPathHash, so State must hold the full state path,
				// not just the state name.
				seplay.setHash(Animator.StringToHash(seplay.State));
			}
		}
		
		// Update is called once per frame
		public void Update ()
		{
			if(m_PlayFlag == true){
				AnimatorStateInfo currentState = m_Animator.GetCurrentAnimatorStateInfo(0);
				
				foreach(cSePlay seplay in m_SePlayList){
					if(seplay == null){
						continue;
					}
					if(seplay.getHash() == currentState.fullPathHash){
						m_SoundManager.PlaySE(seplay.Se ,false);
						m_PlayFlag = false;
						break;
					}
				}
			}
		}
	}
	}
	}
