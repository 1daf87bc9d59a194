/*
 * Draws the debug entry menu's settings through caller-supplied callbacks, so one set of logic can
 * back different GUI front ends. OnGUI walks fixed sections in order, asking wrappingCallback
 * before each one; a false answer skips that section. wrappingCallback is also called with
 * TTY_Break partway through the TTY list and with End last. Each setting is read from PlayerPrefs
 * or a static flag and handed to the toggle or slider callback as a status object. It is written
 * back only when GUI.changed is set after the callback. Most boolean flags are stored by key
 * presence: "enable" when on, key deleted when off.
 */
using UnityEngine;
using System.Net.Sockets;
using Samurai.Network;

namespace Samurai.SDebug
{
	public static class cTestEntryMenuDebugUI
	{
		/// <summary>
		/// Carries the current value and label to toggleCallback, which returns the new value.
		/// </summary>
		public class ToggleStatus
		{
			public bool val;
			public string label;
		}

		/// <summary>
		/// maxVal is the upper bound handed to the slider callback; the Multiplay section sets it
		/// to 20.
		/// </summary>
		public class SliderStatus
		{
			public int val;
			public string label;
			public int maxVal;
		}

		public class TextFieldStatus
		{
			public string val;
			public string label;
		}

		public class ButtonStatus
		{
			public string label;
		}

		private const string DebugLogURLDefault = "multi-test.example:17000";

		/// <summary>
		/// Values passed to wrappingCallback to open each section; TTY_Break and End mark a
		/// mid-list break and the close rather than sections of their own.
		/// </summary>
		public enum eWrap {
			TTY_Start,
			TTY_Break,
			HtmlLog,
			DebugDisplay,
			Multiplay,
			DebugLog,
			Tutorial,
			LocalNotification,
			Payment,
			HighSpecMode,
			Battle,
			WebView,
			End,
		}

		public static void OnGUI(System.Func<cTestEntryMenuDebugUI.ToggleStatus , bool> toggleCallback , System.Func<cTestEntryMenuDebugUI.SliderStatus , int> sliderCallback , System.Func<cTestEntryMenuDebugUI.TextFieldStatus , string> textFieldCallback , System.Func<cTestEntryMenuDebugUI.ButtonStatus , bool> buttonCallback , System.Func<cTestEntryMenuDebugUI.eWrap , bool> wrappingCallback) {
			// TTYPRINTF_
			int		maxTTYNum	= System.Enum.GetNames(typeof(eTTY)).Length;
			cTestEntryMenuDebugUI.ToggleStatus	toggleState;
			cTestEntryMenuDebugUI.SliderStatus	sliderState;
			string	key;
			bool	val;
			if( wrappingCallback(eWrap.TTY_Start ) ){
				for(int i=0;i<maxTTYNum;i++){
					string	typeName	= System.Enum.GetNames(typeof(eTTY))[i];
					// Each TTY flag is stored under "TTYPRINTF_" followed by the enum name.
					key	= "TTYPRINTF_" + typeName;
					val	= PlayerPrefs.HasKey(key);
					// GUI.changed is cleared before each callback, so the check afterwards
					// reflects only that one control.
					GUI.changed	= false;
					toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
					toggleState.val		= val;
					toggleState.label	= typeName;
					val	= toggleCallback( toggleState );
					if( GUI.changed ) {
						if( val ) {
							PlayerPrefs.SetString( key , "enable" );
						} else {
							PlayerPrefs.DeleteKey( key );
						}
					}
					// Example: with 9 eTTY names, 9/2 is 4, so the break is requested right after
					// the toggle at index 4, the fifth one.
					if( maxTTYNum / 2 == i ) {
						wrappingCallback(eWrap.TTY_Break );
					}
				}
			}
			// HTML_LOG
			if( wrappingCallback(eWrap.HtmlLog) ) {
				// These are three independent HTML log flags, each stored by key presence.
				key	= "HTML_LOG";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "HTML Log:Error/Exception Only";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
				key	= "HTML_LOG_ALL";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "HTML Log:All";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
				key	= "HTML_LOG_WEB";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "HTML Log:Web Open to Error/Exception";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
			}
			// DEBUG_DISPLAY_HIDE
			if( wrappingCallback(eWrap.DebugDisplay) ) {
				key	= "DEBUG_DISPLAY_HIDE";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "Hide Debug Info.";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
			}
			// DEBUG_MULTIPLAY_BOT
			if( wrappingCallback(eWrap.Multiplay) ) {
				key	= "DEBUG_MULTIPLAY_BOT";
				// The bot count is read with a default of 0. Zero deletes the key, so an absent
				// key and zero read the same.
				int	intVal	= PlayerPrefs.GetInt( key , 0 );
				GUI.changed	= false;
				sliderState	= new cTestEntryMenuDebugUI.SliderStatus();
				sliderState.val		= intVal;
				// The label embeds the value read before the callback, so it shows the count from
				// the start of this pass.
				sliderState.label	= "Multiplay Bot Count:" + intVal;
				sliderState.maxVal	= 20;
				intVal	= sliderCallback( sliderState );
				if( GUI.changed ) {
					if( intVal > 0 ) {
						PlayerPrefs.SetInt( key , intVal );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
			}
			// ローカルプッシュ通知
			if( wrappingCallback(eWrap.LocalNotification) ) {
				// This reads and writes a static flag on cLocalNotification rather than
				// PlayerPrefs. GUI.changed is not cleared before this callback, so a change
				// earlier in the same pass also triggers the write.
				val	= cLocalNotification.DebugLocalNotiricationEnabled;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "LocalNotification All Enable";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					cLocalNotification.DebugLocalNotiricationEnabled	= val;
				}
			}
			// TUTORIAL_DLCLOGGING
			if( wrappingCallback(eWrap.Tutorial) ) {
				key	= "TUTORIAL_DLCLOGGING";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "Tutorial DLC Logging.";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
				// DLC_CONFIGS_OVERRIDE
				key	= "DLC_CONFIGS_OVERRIDE";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "DLC Configs Override.";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
			}
			// PAYMENT_SHOW_DEBUG_MESSAGE
			if( wrappingCallback(eWrap.Payment) ) {
				// The three payment flags, suffixed 0 to 2, follow the same key-presence pattern
				// one after another.
				key	= "PAYMENT_SHOW_DEBUG_MESSAGE0";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "Payment ShowDebugMessage 0.";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
				key	= "PAYMENT_SHOW_DEBUG_MESSAGE1";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "Payment ShowDebugMessage 1.";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
				key	= "PAYMENT_SHOW_DEBUG_MESSAGE2";
				val	= PlayerPrefs.HasKey(key);
				GUI.changed	= false;
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "Payment ShowDebugMessage 2.";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
			}
			// HIGH_SPEC_MODE_OFF
			if( wrappingCallback(eWrap.HighSpecMode) ) {
				key	= "HIGH_SPEC_MODE_OFF";
				val	= PlayerPrefs.HasKey(key);
				// As with the notification toggle, GUI.changed is not cleared here, so an earlier
				// change in the pass also leads to a write.
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "High Spec Mode Off";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
			}
			// BATTLE_TEST_INFINITY_SAMURAI / BATTLE_TEST_INFINITY_ENEMY
			if( wrappingCallback(eWrap.Battle) ) {
				// keys and labels are parallel arrays matched by index and must stay the same
				// length.
				string[]	keys	= new string[]{
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_SAMURAI"	,
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_ENEMY"		,
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_SAMURAI"		,
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_ENEMY"		,
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_COST_FREE"		,
				};
				string[]	labels	= new string[]{
					"Battle Infinity Samurai."	,
					"Battle Infinity Enemy."	,
					"Battle Mortal Samurai."	,
					"Battle Mortal Enemy."	,
					"Battle Cost Free."	,
				};
				for(int i=0;i<keys.Length;i++){
					key	= keys[i];
					string	label	= labels[i];
					// Battle flags use int values 0 and 1 instead of key presence; a missing key
					// reads as 0, which means off.
					val	= !(PlayerPrefs.GetInt(key) == 0);
					GUI.changed	= false;
					toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
					toggleState.val		= val;
					toggleState.label	= label;
					val	= toggleCallback( toggleState );
					if( GUI.changed ) {
						// This writes 0 or 1 and never deletes the key.
						PlayerPrefs.SetInt( key , !val ? 0 : 1);
					}
				}
			}
			// Web View Debug Mode
			if( wrappingCallback(eWrap.WebView) ) {
				key	= "WEB_VIEW_DEBUG_MODE";
				val	= PlayerPrefs.HasKey(key);
				// GUI.changed is not cleared before this callback either, so an earlier change in
				// the pass also leads to a write.
				toggleState	= new cTestEntryMenuDebugUI.ToggleStatus();
				toggleState.val		= val;
				toggleState.label	= "WebView Debug Mode";
				val	= toggleCallback( toggleState );
				if( GUI.changed ) {
					if( val ) {
						PlayerPrefs.SetString( key , "enable" );
					} else {
						PlayerPrefs.DeleteKey( key );
					}
				}
			}
			// End is sent even when every section was skipped.
			wrappingCallback(eWrap.End );
		}
 	}
}
