/*
 * Advances at most one sprite per Update and zeroes mDelta rather than keeping leftover time.
 */
using System;

using UnityEngine;

namespace Samurai
{
	public class cUISpriteAnimationNonSkip : UISpriteAnimation
	{

		override protected void Update()
		{
			if ( mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0 )
			{
				mDelta += RealTime.deltaTime;
				float rate = 1f / mFPS;

				if ( rate < mDelta )
				{
					mDelta = 0f;
					if ( ++mIndex >= mSpriteNames.Count )
					{
						mIndex = 0;

						// Past the last sprite, a non-looping animation stops and keeps showing
						// the last sprite.
						mActive = mLoop;
					}

					if ( mActive )
					{
						mSprite.spriteName = mSpriteNames[mIndex];

						if ( mSnap )
						{
							mSprite.MakePixelPerfect();
						}
					}
				}
			}
		}
	}
}
