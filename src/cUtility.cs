using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Game-wide helpers: the layer roots ("&lt;layer&gt; Root" with a "Camera" child), object
/// search in a hierarchy, device sleep and camera clear flags.
/// </summary>
public static class cUtility
{
	private const string ROOT_SUFFIX = " Root";
	private const string CAMERA_NAME = "Camera";

	private static int g_sleepDisableCount = 0;
	private static bool g_sleepDisabled = false;
	private static Dictionary<Camera, CameraClearFlags> g_clearFlags = new Dictionary<Camera, CameraClearFlags>();
	private static int g_leaderboardExp = 0;

	//----------------------------------------------------------------------------
	// Layer roots

	public static string GetRootName( eLayer layer )
	{
		return layer.ToString() + ROOT_SUFFIX;
	}

	/// <summary>
	/// The root object of the layer, or null.
	/// </summary>
	public static GameObject GetRoot( eLayer layer )
	{
		return GameObject.Find( GetRootName( layer ) );
	}

	/// <summary>
	/// Creates the root of the layer with its camera (if it does not exist yet).
	/// The generic layers' roots outlive scene changes.
	/// </summary>
	public static IEnumerator CreateRoot( eLayer layer )
	{
		if( GetRoot( layer ) != null ) {
			yield break;
		}
		GameObject root = new GameObject( GetRootName( layer ) );
		root.layer = (int)layer;
		if( layer == eLayer.Action3D ) {
			// The 3D root that the battle environment gives the field ambient colour to.
			root.AddComponent<Samurai.ThreeD.cMb3DRoot>();
		}

		GameObject camObj = new GameObject( CAMERA_NAME );
		camObj.layer = (int)layer;
		CSTransform.SetParentAndResetTransform( camObj, root );
		Camera cam = camObj.AddComponent<Camera>();
		cam.clearFlags = CameraClearFlags.Depth;
		cam.cullingMask = 1 << (int)layer;
		cam.depth = cLayer.CAMERA_DEPTH[(int)layer];
		if( cLayer.IsUILayer( layer ) ) {
			// A 2D interface: an NGUI root with an orthographic camera that sends the touches.
			root.AddComponent<UIRoot>();
			cam.orthographic = true;
			cam.orthographicSize = 1.0f;
			camObj.AddComponent<UICamera>();
		} else {
			// A 3D layer's camera keeps its view across screen aspects, as the scenes' cameras do.
			camObj.AddComponent<Samurai.ThreeD.cMb3DAdjustVerticalAspect>();
		}
		if( layer == eLayer.Action3D ) {
			// The 3D action root holds the field ambient colour for the renderers below it.
			root.AddComponent<Samurai.ThreeD.cMb3DRoot>();
		}

		if( layer == eLayer.Generic || layer == eLayer.GenericUIEffect3D ) {
			GameObject.DontDestroyOnLoad( root );
		}
		yield return null;
	}

	/// <summary>
	/// The camera of the layer's root, or null.
	/// </summary>
	public static Camera GetRootCamera( eLayer layer )
	{
		GameObject root = GetRoot( layer );
		if( root == null ) {
			return null;
		}
		Transform camObj = root.transform.Find( CAMERA_NAME );
		return ( camObj != null ) ? camObj.GetComponent<Camera>() : null;
	}

	/// <summary>
	/// The object at path under the layer's root, or null.
	/// </summary>
	public static GameObject FindGameObject( eLayer layer, string path )
	{
		GameObject root = GetRoot( layer );
		if( root == null ) {
			return null;
		}
		Transform t = root.transform.Find( path );
		return ( t != null ) ? t.gameObject : null;
	}

	/// <summary>
	/// Puts the object under the layer's root.
	/// </summary>
	public static bool SetAnchorRoot( eLayer layer, GameObject obj )
	{
		GameObject root = GetRoot( layer );
		if( root == null || obj == null ) {
			return false;
		}
		CSTransform.SetParentNoChangeLocalTransform( obj, root, true );
		return true;
	}

	/// <summary>
	/// Puts the object under the object found at path.
	/// </summary>
	public static bool SetAnchor( string path, GameObject obj )
	{
		GameObject parent = GameObject.Find( path );
		if( parent == null || obj == null ) {
			return false;
		}
		CSTransform.SetParentNoChangeLocalTransform( obj, parent, true );
		return true;
	}

	/// <summary>
	/// The root camera of every layer that has one.
	/// </summary>
	public static Camera[] GetCameraAll()
	{
		List<Camera> list = new List<Camera>();
		foreach( eLayer layer in Enum.GetValues( typeof( eLayer ) ) ) {
			Camera cam = GetRootCamera( layer );
			if( cam != null && !list.Contains( cam ) ) {
				list.Add( cam );
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Remembers the clear flags of the cameras (or restores the remembered ones).
	/// </summary>
	public static void InitFixedCameraClearFlags( Camera[] cameras )
	{
		if( cameras == null ) {
			return;
		}
		foreach( Camera cam in cameras ) {
			if( cam == null ) {
				continue;
			}
			CameraClearFlags flags;
			if( g_clearFlags.TryGetValue( cam, out flags ) ) {
				cam.clearFlags = flags;
				g_clearFlags.Remove( cam );
			} else {
				g_clearFlags[cam] = cam.clearFlags;
			}
		}
	}

	/// <summary>
	/// Sets the cameras to clear depth only, so layers draw on each other; null forgets every
	/// remembered camera.
	/// </summary>
	public static void FixedCameraClearFlags( Camera[] cameras )
	{
		if( cameras == null ) {
			g_clearFlags.Clear();
			return;
		}
		foreach( Camera cam in cameras ) {
			if( cam == null ) {
				continue;
			}
			if( !g_clearFlags.ContainsKey( cam ) ) {
				g_clearFlags[cam] = cam.clearFlags;
			}
			cam.clearFlags = CameraClearFlags.Depth;
		}
	}

	//----------------------------------------------------------------------------
	// Search

	/// <summary>
	/// The first descendant of obj with the name, or null.
	/// </summary>
	public static GameObject SearchObjectFromName( string name, GameObject obj )
	{
		return CSTransform.SearchObjectFromName( obj, name );
	}

	/// <summary>
	/// Finds by a path ("a/b/c") below obj, or by name anywhere below it when recursive.
	/// </summary>
	public static GameObject SearchObjectFromNameFromPath( string name, GameObject obj, bool recursive )
	{
		if( obj == null || string.IsNullOrEmpty( name ) ) {
			return null;
		}
		if( name.IndexOf( '/' ) >= 0 ) {
			Transform t = obj.transform.Find( name );
			return ( t != null ) ? t.gameObject : null;
		}
		if( recursive ) {
			return CSTransform.SearchObjectFromName( obj, name );
		}
		return CSTransform.SearchObjectChildFromName( obj, name );
	}

	/// <summary>
	/// Runs the action on obj and every descendant.
	/// </summary>
	public static void GameObjectRecursiveProcessFromParent( GameObject obj, Action<GameObject> action )
	{
		CSTransform.GameObjectRecursiveProcessFromParent( obj, action );
	}

	/// <summary>
	/// Runs the action on every in/out animation of obj and its descendants.
	/// </summary>
	public static void InOutAnimationRecursiveProcessFromParent( GameObject obj, Action<aMbUIInOutAnimation> action )
	{
		GameObjectRecursiveProcessFromParent( obj, delegate( GameObject go ) {
			foreach( aMbUIInOutAnimation anim in go.GetComponents<aMbUIInOutAnimation>() ) {
				action( anim );
			}
		});
	}

	/// <summary>
	/// Runs setup with the indexed part's component when the part and the component exist.
	/// </summary>
	public static void searchIndexAndSetupComponent<T>( this cMbUIControlIndexer indexer, string name, Action<T> setup ) where T : Component
	{
		if( indexer == null ) {
			return;
		}
		GameObject obj = indexer.getGameObject( name );
		if( obj == null ) {
			return;
		}
		T com = obj.GetComponent<T>();
		if( com != null ) {
			setup( com );
		}
	}

	//----------------------------------------------------------------------------
	// Device

	/// <summary>
	/// Keeps the device awake (counted; EnableSleep undoes one call).
	/// </summary>
	public static void DisableSleep()
	{
		++g_sleepDisableCount;
		g_sleepDisabled = true;
	}

	public static void EnableSleep()
	{
		if( g_sleepDisableCount > 0 ) {
			--g_sleepDisableCount;
		}
		g_sleepDisabled = g_sleepDisableCount > 0;
	}

	/// <summary>
	/// Lets the device sleep again whatever the count.
	/// </summary>
	public static void ResetSleep()
	{
		g_sleepDisableCount = 0;
		g_sleepDisabled = false;
	}

	public static bool IsSleepDisabled { get { return g_sleepDisabled; } }

	/// <summary>
	/// The active manager (supervisor, or the entry manager).
	/// </summary>
	public static aMbManager GetManager()
	{
		aMbManager manager = cMbSupervisor.GetInstance();
		if( manager == null ) {
			manager = cMbEntryManager.GetInstance();
		}
		return manager;
	}

	/// <summary>
	/// Reports the player's experience to the platform leaderboard (kept as the last value
	/// reported; no platform service is attached).
	/// </summary>
	public static void RequestLeaderboardExp( int exp )
	{
		g_leaderboardExp = exp;
		Debug.Log( eTTY.System, "leaderboard exp : " + exp );
	}

	public static int LeaderboardExp { get { return g_leaderboardExp; } }

	//----------------------------------------------------------------------------
	/// <summary>
	/// A copy of the list with each element copied by copy.
	/// </summary>
	public static List<T> CopyList<T>( List<T> list, Func<T, T> copy )
	{
		if( list == null ) {
			return null;
		}
		List<T> result = new List<T>( list.Count );
		foreach( T item in list ) {
			result.Add( copy( item ) );
		}
		return result;
	}
}

}
