/*
 * Abstract base for spa-result prefab controllers: setup runs on Awake, initialization ends on
 * Start, Update ignores input before that or during effects, and subclasses supply create().
 */
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Generic;

namespace Samurai.App.Home{
  public abstract class aPrefabControllerHomeUISpaResultCommon : aPrefabController {
    public aPrefabControllerHomeUISpaResultCommon(aSceneController parentScene) : base(parentScene){}

    public override void Awake(){
      this.ShowInit();
    }

    public override void Start(){
      this.InitializeEnd();
    }

    public override void Update(){
      if(!this.IsInitialize){
        return;
      }

      // 演出中の操作を受け付けない
      if( this.IsPlaying ) {
        return;
      }

    }

    public abstract IEnumerator create();
  } // end class aPrefabControllerHomeUISpaResultCommon
} // end namespace
