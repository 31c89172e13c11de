using UnityEngine;

/// <summary>
/// Provides extensions for Animation Component.
/// </summary>
/// <example>
/// OBMEREX_AnimationExtensions.cs is an extension problem for <see cref="UnityEngine.Component.Animation"/> </example>
public static class OBMEREX_AnimationExtensions {

  /// <summary>
  /// Set up reverse and then play the animation.
  /// </summary>
  /// <returns> <c>true</c> if this animation is successful; Otherwise, <c>false</c>.</returns>  
  public static bool PlayReverse(this Animation anim, string animation) {
    // Starting at normalized time 1 with speed -1 plays from the last frame back to the first.
    anim[animation].speed = -1f;
    anim[animation].normalizedTime = 1f;
    return anim.Play(animation);
  }

  /// <summary>
  /// Play the specified animation by reverse or forward. 
  /// </summary>
  public static bool Play(this Animation anim, string animation, bool reverse) {
    
    // An unknown clip name returns false without playing.
    if(anim[animation] != null) {
      float speed = (reverse) ? -1f : 1f;
      float time = (reverse) ? 1f : 0f;

      anim[animation].speed = speed;
      anim[animation].normalizedTime = time;
      return anim.Play(animation);
    }
    return false;
  }

}
