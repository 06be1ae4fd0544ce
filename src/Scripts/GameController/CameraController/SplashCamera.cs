//##############################################################################
//# Includes
//##############################################################################
using UnityEngine;
/// <summary>
/// Start and Update are empty, so this subclass adds no startup or per-frame logic of its own.
/// </summary>
public class SplashCamera : BaseCamera {
  private void Start() {
  }
  private void Update() {
  }

}
