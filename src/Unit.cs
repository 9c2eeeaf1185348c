using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/**
 * Base de las unidades, maneja el flujo de la IA y el movimiento
 * de las unidades, las animaciones y los efectos de sonido.
 * Las unidades se crean en tiempo de ejecucion y se destruyen tambien,
 * por ello, mediante el uso de potentialTargets, una unidad va guardando una
 * lista de unidades en disputa para atacar o infectar dependiendo del tipo.
 * Este script junto a los scripts Zombie|Human, controlan el flujo de estas unidades
 * por el tablero.
 */ 
public abstract class Unit : MonoBehaviour {

	protected GameObject target;													//Unidad victima
	private List<GameObject> potentialTargets;										//Lista de unidades que estan al lado en disposicion de infectar
	protected Health targetHealth;													//Remite a salud de la unidad victima


	//Componentes
	protected Animator anim;														//Controlador de animaciones


	//Banderas que controlan animaciones o sonidos de uso general.
	private bool readyForAttack = true;												//Define si se habilita o no el ataque o arremetida
	protected bool isDied;															//Define si la unidad ha muerto o no


	//SoundControlls---------------
	public AudioSource sounds;														//Audio source de la unidad.
		
	public AudioClip[] hitFX;														//Sonidos de cuando la unidad es golpeada
	public AudioClip[] dieFX;														//Sonidos de cuando la unidad es eliminada
	public AudioClip[] attackFX;													//Sonidos de cuando la unidad ataca o arremete dependiendo del tipo de unidad
	public float attackWait;														//Tiempo de espera entre ataques o arremetida de la unidad


	/*
	 * Al arrancar el objeto obtienes el controlador de animaciones del objeto y la lista de objetos en el area
	 * de accion
	 */
	protected void Start () {
		anim = GetComponent<Animator> ();
		if (anim) {
			// A random start offset keeps units from animating in lockstep.
			float randTime = Random.Range (0.0f, anim.GetCurrentAnimatorStateInfo (0).length);
			anim.Play("Idle", 0, randTime);
		}
		// The list is created here, so adding or removing targets before Start runs would hit a
		// null list.
		potentialTargets = new List<GameObject> ();
	}


	/*
	 * Cada ciclo se avanza a otro frame de la unidad, donde realmente simula animaciones o desplazamiento.
	 * En casos especiales (comprueba si la unidad esta viva o si en el frame de al lado existen targets en disputa)
	 * decide la posicion de la unidad hacia el objetivo y si el mata o no a la unidad victima.
	 */
	protected void Update () {

		if(target && !isDied){
			
			// A dead target triggers the game-over check and is dropped, which selects the next
			// nearest target.
			if(targetHealth && targetHealth.isDead()){		//Se comprueba en cada ciclo si el target sigue vivo, engancha el objeto para game over, y ademas remueve el target, por si se bugea o porque acaba de morir o alguien lo mata
				GamePlayController.check4GameOver();
				removePotentialTarget(target);
			}else if(anim){
				
				// Attacks only outside the Attack state and after the cooldown. AttackStart clears
				// readyForAttack until waitForNextAttack sets it again.
				if(!anim.GetCurrentAnimatorStateInfo(0).IsName("Attack") && readyForAttack){				//Anima el ataque y emula la flexacion del objeto contra su victima
					

					// Keeping the unit's own height makes LookAt rotate only around the vertical
					// axis.
					Vector3 targetPosition = new Vector3(target.transform.position.x , this.transform.position.y , target.transform.position.z);
					this.transform.LookAt(targetPosition);
					anim.SetTrigger ("Attack");
					AttackStart();
				}
			}
		}
	}



	/*
	 * Con esta funcion se añaden objetivos a la estructura de datos potentialTargets,
	 * lo que hace que por sí solo la siguiente funcion resetTarget, elija entre todas
	 * las unidades que detecta la que esta mas cerca suyo y aleada suya.
	 */
	public void addPotentialTarget(GameObject pTarget){

		// Duplicates are ignored.
		if (potentialTargets.Contains (pTarget))
			return;

		Debug.Log ("Potential Target added: " + pTarget.name + " / " + pTarget.tag);

		potentialTargets.Add (pTarget);
			
		// An existing target is kept; new candidates are weighed only when the target changes.
		if (target == null)
			resetTarget ();
	}


	/*
	 * Esta funcion es similar a add puesto que remueve de la estructura y luego elige otra n° a la que atacar
	 * u objetivo a infectar.
	 */
	public void removePotentialTarget(GameObject pTarget){

		if (!potentialTargets.Contains (pTarget))
			return;

		Debug.Log ("Target is out of range: " + pTarget.name + " / " + pTarget.tag);
		potentialTargets.Remove (pTarget);

		// Removing a target that is not the current one leaves the current target untouched.
		if (pTarget == target)
			resetTarget ();
	}


	/*
	 * Es un get para la referencia GameObject target, para si en otros objetos como el zombie, human o weapon necesitaran
	 * acceder a este campo sin tener que hacerlo publico
	 */
	public GameObject getTarget(){
		return target;
	}


	/*
	 * Esta funcion se encarga de dada la lista de potenciales victimas, elige la mas cercana a si mismo
	 * en distancia y se le asigna como target.
	 */
	private void resetTarget(){
		target = null;
		targetHealth = null;		
		if (potentialTargets.Count > 0) {
			float distance = 0f;
			// Candidates 999 units or farther away are never chosen. On a tie, the first one in
			// the list is kept.
			float diffDistance = 999f;
			foreach (GameObject t in potentialTargets) {
				distance = Vector3.Distance (t.transform.position, transform.position);
				Debug.Log ("Target distance: " + distance);
				if ( diffDistance > distance) {
					Debug.Log ("Target ACCEPTED");
					target = t;
					targetHealth = t.GetComponent<Health> ();			
					diffDistance = distance;
				}
			}

			if(target)
				Debug.Log ("Set target from (" + potentialTargets.Count + "): " + target.name + " / " + target.tag);
		}
	}

	/*Evento que lanza el recibir un golpe de su enemigo objetivo, controlado por el animation event de la animacion*/
	public void Hit(){
		// Being hit during an attack still starts the cooldown.
		if(!readyForAttack)
			StartCoroutine(waitForNextAttack());
	}
	

	/*Evento que lanza la muerte de la unidad. Saca el sonido de muerte, desactiva la unidad
	y llama a PrivateDie, que se rellena en zombie y en human*/
	public void Die(){
		Debug.Log("Unit died");
		playFXSound (dieFX);
		// Set before PrivateDie so Update stops attacking.
		isDied = true;
		if (anim) {
				anim.ResetTrigger ("Attack");
				anim.ResetTrigger ("Hit");
		}
		disableUnit ();
		PrivateDie ();
	}


	public void disableUnit(){
		// Flips each collider's enabled state, so a second call enables them again.
		foreach(Collider c in GetComponentsInChildren<Collider>()){
			c.enabled = !c.enabled;
		}
	}
	public void AttackStart(){
		readyForAttack = false;
	}

	public void AttackFinished(){
		StartCoroutine(waitForNextAttack());
	}

	/// <summary>
	/// The wait is scaled by Time.timeScale, so fast-forward shortens it.
	/// </summary>
	protected IEnumerator waitForNextAttack(){
		yield return new WaitForSeconds (attackWait);
		readyForAttack = true;
	}

	public bool playFXSound(AudioClip[] clips){
		// An empty array plays nothing and returns false.
		if (clips.Length == 0)
			return false;

		sounds.Stop ();
		sounds.clip = clips [Random.Range (0, clips.Length)];

		sounds.Play ();
		return true;
	}

	protected abstract void PrivateDie ();
}
