/*
 * Spawns randomly chosen prefabs as children of this object at a fixed rate, after an initial
 * delay, with random position, rotation, velocity, spin and lifetime. OnEnable starts the
 * spawnTimer coroutine, which calls spawnObjectRandomly whenever accumulated TimeManager time
 * passes the interval. Each spawn gets copies of the attached particle prefabs and optional alpha
 * fades on its renderers. The spawn, its particles and its fade materials are destroyed half a
 * second after its lifetime.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class RandomObjectSpawner : MonoBehaviour {
	/*Set all the varibales*/
	public GameObject[] objectsToSpawn;
	public float rate = 1;
	public GameObject[] particleSystemsAttachedToObjects;
	
	public float spawnDelay;
	/// <summary>
	/// Starts true so the first OnEnable starts the timer; OnDisable sets it back so a re-enable
	/// starts a fresh coroutine.
	/// </summary>
	private bool disabled = true ;
	public float minLifeTime;
	public float maxLifeTime;

	public Vector3 shape;
	public float fadeInTime;
	public float fadeOutTime;
	
	public Vector3 minStartRotation;
	public Vector3 maxStartRotation;
	
	public Vector3 minDirectionVelocity;
	public Vector3 maxDirectionVelocity;
	
	public Vector3 minRotationVelocity;
	public Vector3 maxRotationVelocity;
	
	private int spawnObjectIndex;
	private int numberOfParticleSystems;
	private float timeIncrement = 0 ;
	private Coroutine spawnCoroutine ;

	private void OnEnable () {
		
		if(disabled)
			spawnCoroutine = StartCoroutine(spawnTimer());
		disabled = false ;

	}
	private void OnDisable () {

		// Disabling the component alone doesn't stop its coroutines; OnEnable starts the timer again.
		if(spawnCoroutine != null)
			StopCoroutine(spawnCoroutine);
		disabled = true ;
	}
	private IEnumerator spawnTimer(){
		/*WaitForSeconds命令感じあまりよろしくないみたいだから、タイマーを自作しましたー。
		理由は AppPause や AppResume での再開でおかしくなるため。正直ちょっとよー分からんのですわ・・・
		*/
		while(true){
			
			// Subtracting spawnDelay instead of zeroing keeps the overshoot: with a delay of 2 and
			// an accumulated 2.1, the spawn loop begins with 0.1 already counted.
			timeIncrement += TimeManager.GetInstance().DeltaTime ;
			if( timeIncrement >= spawnDelay ){
				timeIncrement -= spawnDelay ;
				break ;
			}
			yield return null ;
		}
		
		// Converts spawns per second into seconds per spawn, so a rate of 4 gives 0.25; a rate of
		// 0 gives float infinity and nothing spawns.
		float cachedRate = 1 / rate ;
		/*スポーンを繰り返す。*/
		while (true) {
			
			/*繰り返しタイマー*/
			timeIncrement += TimeManager.GetInstance().DeltaTime ;
			// A frame spawns at most once, but the excess stays in timeIncrement, so later frames
			// catch up after a long frame.
			if( timeIncrement >= cachedRate ){
				spawnObjectRandomly ();
				timeIncrement -= cachedRate ;
			}
			yield return null ;
		}

	}

	private void spawnObjectRandomly(){

		/*パーティクル プロパティ引き当て（Random.Rangeを使うので数字がバラバラになる）*/
		float minusXSpawnPoint	= Random.Range (-shape.x, shape.x);
		// Spawn offsets are uniform within a box whose half-extents are shape, centred on this
		// object.
		float minusYSpawnPoint	= Random.Range (-shape.y, shape.y);
		float minusZSpawnPoint	= Random.Range (-shape.z, shape.z);
		/*回転角度*/
		float startXRotation	= Random.Range (minStartRotation.x, maxStartRotation.x);
		float startYRotation	= Random.Range (minStartRotation.y, maxStartRotation.y);
		float startZRotation	= Random.Range (minStartRotation.z, maxStartRotation.z);
		/*移動速度*/
		float xDirectionVelocity= Random.Range (minDirectionVelocity.x, maxDirectionVelocity.x);
		float yDirectionVelocity= Random.Range (minDirectionVelocity.y, maxDirectionVelocity.y);
		float zDirectionVelocity= Random.Range (minDirectionVelocity.z, maxDirectionVelocity.z);
		/*回転速度*/
		float xRotationVelocity	= Random.Range (minRotationVelocity.x, maxRotationVelocity.x);
		float yRotationVelocity	= Random.Range (minRotationVelocity.y, maxRotationVelocity.y);
		float zRotationVelocity	= Random.Range (minRotationVelocity.z, maxRotationVelocity.z);

		float lifeTime			= Random.Range (minLifeTime, maxLifeTime);

		/*取り出した数字をVector3にする。*/
		Vector3 randomVelocity = new Vector3 (xRotationVelocity, yRotationVelocity, zRotationVelocity);
		Vector3 randomDirection = new Vector3 (xDirectionVelocity, yDirectionVelocity, zDirectionVelocity);
		Vector3 randomSpawnPoint = new Vector3 (minusXSpawnPoint, minusYSpawnPoint, minusZSpawnPoint);
		Quaternion randomStartRotation = Quaternion.Euler (startXRotation, startYRotation, startZRotation);
		
		// The integer overload excludes its maximum, so the index runs from 0 to Length - 1.
		spawnObjectIndex = Random.Range (0, objectsToSpawn.Length);
		GameObject spawningObject = objectsToSpawn[spawnObjectIndex];
		GameObject spawnedObject = Instantiate (spawningObject) as GameObject;
		addParticles(spawnedObject);
		Renderer[] spawnedObjectRenderers = spawnedObject.GetComponentsInChildren<Renderer>();
		//スポーンしたオブジェクトのレンダラー設定

		//フェードインするか
		if(fadeInTime > 0){
			foreach(Renderer mat in spawnedObjectRenderers){
				// Each renderer's material here is a per-renderer copy, so fading one spawn leaves
				// the shared material and other spawns unchanged.
				StartCoroutine(Fade(mat.material, fadeInTime,0,1));
			}
		}
		
		// The parent is set before the local values so that the random position and rotation are
		// relative to this spawner.
		spawnedObject.transform.parent = transform;
		spawnedObject.transform.localPosition = randomSpawnPoint;
		spawnedObject.transform.localRotation = randomStartRotation;
		// The prefab root must carry a Rigidbody; the random rotation values become its angular
		// velocity.
		spawnedObject.GetComponent<Rigidbody>().velocity = randomDirection;
		spawnedObject.GetComponent<Rigidbody>().angularVelocity = randomVelocity;
		
		//寿命表示・・・になるかもしれない奴。絶対必要っちゃそなんだが。
		if(fadeOutTime > 0){
			// The fade-out starts at lifeTime - fadeOutTime, so it ends just as the lifetime runs
			// out.
			StartCoroutine (fadeOut (spawnedObjectRenderers, lifeTime));
		}
	
		//パーティクルのDestroyもちゃんとやらないとネ（泣 
		Destroy (spawnedObject, (lifeTime + 0.5f) );
		// The fades' material copies are not destroyed with the object.
		if(fadeInTime > 0 || fadeOutTime > 0){
			foreach(Renderer mat in spawnedObjectRenderers){
				Destroy (mat.material, (lifeTime + 0.5f) );
			}
		}
		
	}
	//フェードアウト処理
	public IEnumerator fadeOut(Renderer[] childObjectMaterails, float lifeTime) {
		yield return new WaitForSeconds(lifeTime - fadeOutTime);
		foreach (Renderer mat in childObjectMaterails) {
			StartCoroutine(Fade(mat.material, fadeOutTime,1,0));
		}
	}
		//フェードイン・フェードアウトの設定
	public IEnumerator Fade(Material mat, float fadeInTime, float from, float to) {
			
			// With a duration of 2 and 0.5 elapsed, alpha is 0.25 when fading from 0 to 1; the RGB
			// of _TintColor is kept.
			float timeElapse = 0;
			Color tintColor = mat.GetColor("_TintColor");
			while (timeElapse < fadeInTime) {
				
				float alpha = Mathf.Lerp(from, to, timeElapse/fadeInTime);
				mat.SetColor("_TintColor", new Color(tintColor.r,tintColor.g,tintColor.b, alpha));
				timeElapse += TimeManager.GetInstance().DeltaTime ;
				yield return null;
			}
			// Sets the exact target alpha, because the loop stops before the fraction reaches 1.
			mat.SetColor("_TintColor", new Color(tintColor.r,tintColor.g,tintColor.b, to));
				
	}
		
	public void addParticles(GameObject spawnedObject){

		numberOfParticleSystems = particleSystemsAttachedToObjects.Length ;

		for(int i = 0; i < numberOfParticleSystems ; i++){
			// Every prefab in the list is added once to each spawn at its origin, so it is
			// destroyed along with that spawn.
			GameObject spawnedParticleSystem = Instantiate(particleSystemsAttachedToObjects[i]) as GameObject;
			spawnedParticleSystem.transform.parent = spawnedObject.transform;
			spawnedParticleSystem.transform.localPosition = Vector3.zero;
		}
	}
}
