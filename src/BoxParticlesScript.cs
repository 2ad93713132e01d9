/*
 * Adds nothing to the base effects controller except one controllerUpdate call at Start.
 */
#pragma warning disable

public class BoxParticlesScript : EffectsControllerScriptBase
{
  void Start() {
    controllerUpdate();
  }
}
