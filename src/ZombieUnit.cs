using UnityEngine;
using System.Collections;

using System.Collections.Generic;
/// <summary>
/// Zombie that walks a queue of waypoints, attacks targets and turns killed humans into new
/// zombies.
/// </summary>
public class ZombieUnit : Unit {

	public AudioClip[] infectFX;
	public AudioClip[] moveFX;

	private Queue<GameObject> path = new Queue<GameObject> ();

	protected bool isInfecting;
	public float speedPlus = 6f;

	private float speedModifier;

	public int unitPower = 5;
	
	private CharacterController cc;
	private Rigidbody rigid;
	private Health health;
	public bool canInfect = true;

	private GameObject infectedHuman;

	public int dieRestPoints = -100;

	protected void Start(){
		// The base Start sets up the animator and the target list used by Update.
		base.Start ();		//Llama al padre

		cc = GetComponent<CharacterController> ();
		rigid = GetComponent<Rigidbody> ();
	}

	/**
	 * Gestiona el desplazamiento del zombie en cada frame, rotando hacia el
	 * objeto que viene en la cola, y mientras, el objetivo y el ruteado del zombie. Además, añade 
	 * speedPlus a cada zombie, y el power up de velocidad extra lo modifica.
	 */
	private void Update () {

		base.Update ();

		if (isDied || isInfecting)
			return;

		// Only the zombie's height is zeroed before measuring distance to the waypoint.
		Vector3 zombieXZPosition = transform.position;
		zombieXZPosition.y = 0;

		// A waypoint within 5 units is consumed and destroyed, at most one per frame.
		if(path.Count > 0 && Vector3.Distance(path.Peek().transform.position, zombieXZPosition) < 5f)
			Destroy(path.Dequeue());


		if (path.Count > 0){
			anim.SetFloat ("SpeedForward", 1);
			
			Vector3 nextPointPosition = path.Peek().transform.position;
			nextPointPosition.y = transform.position.y;
			
			transform.LookAt (nextPointPosition);
			
			// Moves only while the Run state plays, so the zombie does not slide during
			// transitions.
			if(anim.GetCurrentAnimatorStateInfo(0).IsName ("Run")){
				
				// Speed is clamped to 0..10, e.g. 6 plus a modifier of 6 gives 10.
				Vector3 dir = transform.forward * Mathf.Clamp(speedPlus + speedModifier,0,10);
				
				transform.position+= dir*Time.deltaTime;
				
			}
						
		} else
			anim.SetFloat ("SpeedForward", 0);
		
		
		
	}

	public void clearPaths() {
		foreach(GameObject p in path)
			Destroy (p);
		
		path.Clear ();
	}

	
	/*
	 * Esta función la llama el generador del campo para ir añadiendo a la cola los puntos por los
	 * que pasará la unidad de rumbo y en los que irán decidiendo hacia donde dirigirse.
	 */
	public void	addPointToPath(GameObject point){
		path.Enqueue (point);
	}
	
	
	/*
	 * Esta funcion actualmente se llama desde el panel de zombies
	 * mediante una animation event.
	 * Hace que un sonido de pasos de zombies se dispare cuando llega a un nuevo punto de la cola.
	 */
	public void pathFinishedTrigger(){
		playFXSound (moveFX);
	}



	public void AttackStart () {
		base.AttackStart ();
		playFXSound (attackFX);
	}

	protected override void PrivateDie ()
	{
		// Remaining waypoints are destroyed along with the zombie.
		clearPaths ();
		GamePlayController.addPuntuation (dieRestPoints, transform.position);
	}

	public void AttackFinished () {
		base.AttackFinished ();
		if (targetHealth) {
			// Damage is applied and death is checked within the same animation event.
			targetHealth.doDamage (unitPower);
			if (targetHealth.isDead ()) {

				infectedHuman = target;
				removePotentialTarget (target);
				anim.ResetTrigger ("Attack");
				// If the human cannot be infected, the zombie keeps moving instead of stopping to
				// infect.
				if (canInfect && infectedHuman.GetComponent<Health> ().canBeInfected) {
					isInfecting = true;
					transform.LookAt(infectedHuman.transform);
					anim.SetTrigger ("Infect");
					playFXSound (infectFX);
				}
			}
		}
	}

	/*
	 * Metodo que llama la animacion de InfectingStart mediante un animation event,
	 * este mira donde has infectado y lo instancia como zombie
	 */
	public void finishInfect(){

		Debug.Log ("ZombieBitting");
		isInfecting = false;

		GameObject monstruoInstanciado;


		// The new zombie takes the human's position and rotation.
		monstruoInstanciado = (GameObject)Instantiate(Resources.Load("ZombieArmy/WeakZombie", typeof(GameObject)), infectedHuman.transform.position, infectedHuman.transform.rotation);
		Destroy (infectedHuman);
		infectedHuman = null;
	
		
		GamePlayController.addNewZombie (monstruoInstanciado);
		// Each infection scores 1000 points.
		GamePlayController.addPuntuation (1000, this.transform.position);

	}


	/*
	 * Metodos del Script de IA de zombie, para detectar un power up
	 * de velocidad.
	 */
	private void OnTriggerEnter (Collider col) {
		
		SpeedModifier spm = col.gameObject.GetComponent<SpeedModifier>();
		if (spm != null) {
			speedModifier = spm.getSpeedModifier();
			Debug.Log("New Speed Modifier: " + speedModifier);
			}	
	}


	private void OnTriggerExit (Collider col) {
		
		SpeedModifier spm = col.gameObject.GetComponent<SpeedModifier>();
		if (spm != null){
			// Leaving any modifier resets speed to 0, even while another one still overlaps.
			speedModifier = 0;
			Debug.Log("New Speed Modifier: " + speedModifier);
			}
	}
	

}
