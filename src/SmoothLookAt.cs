/*
Smooth Look At
Extended
*/

using UnityEngine;
 
[AddComponentMenu("Camera-Control/Smooth Look At CS")]
 
public class SmoothLookAt : MonoBehaviour
{
		public Transform target;
		private  Transform  _myTransform  ;
        public float damping = 16;
        public bool smooth = true;
		public float minDistance = 10;
		public string property = string.Empty;

          void  Awake ()
          {
              _myTransform = transform;
          }      
      
          void  Start ()
          {

          }

          void Update ()
          {    	
		      // Without a target the rotation is left as it is.
		      if(target)
		      {
                if (smooth)
                {
                    // Look at and dampen the rotation
                    Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
                    // Turns a fraction Time.deltaTime * damping of the way each frame, e.g. 16 at
                    // 60 fps is about 0.27; once that product reaches 1 the rotation snaps to the
                    // target.
                    _myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
                }
                else
                {
                    // Just lookat
                    _myTransform.rotation = Quaternion.FromToRotation(-Vector3.forward,(new Vector3(target.position.x,target.position.y,target.position.z) - _myTransform.position).normalized);
                }
		      }      
          }
}
