/*
 * Relays animation events: string events go to StringEventListener subscribers, and "bundle-sound"
 * text is split on its dashes to play that bundle's sound.
 */
using UnityEngine;
#pragma warning disable

public class AnimationEvents : MonoBehaviour
{
    public delegate void StringEventHandler( string value );
    /// <summary>
    /// Starts with an empty handler so DispatchStringEvent can invoke it without a null check.
    /// </summary>
    public event StringEventHandler StringEventListener = delegate{};

  public void DispatchStringEvent( string value )
  {
    StringEventListener(value);
  }

  public void PlaySoundFromBundleString(string soundName)
  {
      string[] sound = soundName.Split('-');
      SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(sound[0]), sound[1], 0.5f, 0, false, true);
  }
}
