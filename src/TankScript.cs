/*
 * Runs one player's tank each frame. It reads a PS4 or Xbox controller, or keyboard and mouse, to
 * aim the turret, steer and move the rigidbody, fire bullets paid for from a refilling energy
 * pool, and cycle and trigger three powerup slots. Start must run before input is handled: it
 * finds this player's UI by player number and level, fills slots and slotObjects, and gives each
 * child PowerupScript a reference back to this tank. When damage brings lives to zero, the tank is
 * marked dead and scored for the attacker, and a coroutine respawns it two seconds later at a
 * position chosen by player and level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TankScript : MonoBehaviour {
	public string platform;
	public int player;
	public GameObject playerUI;
	/// <summary>
	/// Prefix of every controller input name built below, as in joystick + " PS4 Fire".
	/// </summary>
	[HideInInspector] public int joystick;
	public int lives;
	public Text livesText;
	public GameObject smoke;
	public bool dead;
	public bool grounded;
	public bool usingController;
	public Transform body;
	public Transform turret;
	public float speed;
	public Material[] materials;
	public Renderer[] coloredPieces;
	public GameObject bullet;
	public Transform gunPoint;
	public Transform launchPoint;
	public AudioClip[] sounds;
	public int firingEnergy;
	public Slider energyBar;
	/// <summary>
	/// Measured in the same units as firingEnergy; energyBar is always given this value times 100.
	/// </summary>
	public float currentFiringEnergy;
	public float shotEnergy;
	public float refillTime;
	/// <summary>
	/// Seconds after a shot before refilling starts; each shot resets currentWaitingTime to 0.
	/// </summary>
	public float waitingTime;
	private float currentWaitingTime;
	public PhysicMaterial jumpMaterial;

	/// <summary>
	/// Body heading in stick-angle degrees (0 means stick to the right), smoothed by MoveTank;
	/// Start sets it to 90.
	/// </summary>
	private float lastAngle;
	/// <summary>
	/// Wrapped back into 0..2 after every change, so it is always a valid index into slots and
	/// slotObjects.
	/// </summary>
	public int selectedSlot;
	/// <summary>
	/// Set true when a powerup is activated; while true, fire input goes to that powerup and slot
	/// changes are ignored.
	/// </summary>
	public bool slotActivated;
	public Image[] slots;
	public GameObject slotsParent;
	public GameObject[] slotObjects;
	public bool dpadPressed;

	public GameObject aimingReticule;
	public float maxRange;
	public float maxDetectableRange;
	public float currentRange;
	public float aimSpeed;

	public string controllerType;

	void Start() {
		lastAngle = 90;
		slots = new Image[3];
		// Builds the UI object name from player and level, so player 2 on level 1 looks for
		// "P2UI1".
		playerUI = GameObject.Find("P" + player + "UI" + Camera.main.GetComponent<GameScript>().level);
		aimingReticule.GetComponent<SpriteRenderer>().color = coloredPieces[0].material.color;

		// The Canvas child index is player-1, so player numbers here start at 1.
		GameObject.Find("Canvas").transform.GetChild(player-1).gameObject.SetActive(true);
		livesText = GameObject.Find("Canvas").transform.GetChild(player-1).GetChild(1).GetComponent<Text>();

		// Players 3 and 4 show the count before the x ("3x"), players 1 and 2 after it ("x3");
		// TakeDamage and Respawn repeat this rule.
		if(player>2) {
			livesText.text = lives.ToString() + "x";
		}
		else {
			livesText.text = "x" + lives.ToString();
		}

		// Sets alpha 0.625 on the first three children of this player's panel, whichever of Text
		// or Image each one has.
		for(int i=0;i<3;i++) {
			GameObject o = GameObject.Find("Canvas").transform.GetChild(player-1).GetChild(i).gameObject;
			if(o.GetComponent<Text>()) {
				Color opacity = o.GetComponent<Text>().color;
				o.GetComponent<Text>().color = new Color(opacity.r, opacity.g, opacity.b, 0.625f);
			}
			if(o.GetComponent<Image>()) {
				Color opacity = o.GetComponent<Image>().color;
				o.GetComponent<Image>().color = new Color(opacity.r, opacity.g, opacity.b, 0.625f);
			}
		}

		for(int i=0;i<3;i++) {
			slots[i] = playerUI.transform.FindChild("P" + player + "Canvas").FindChild("Slot " + i).GetComponent<Image>();
		}

		slotsParent = playerUI.transform.FindChild("Slots").gameObject;
		slotObjects = new GameObject[3];
		// Each existing powerup is stored at the index given by its own slot field, so those
		// values must be unique and within 0..2.
		foreach(Transform child in slotsParent.transform) {
			slotObjects[child.GetComponent<PowerupScript>().slot] = child.gameObject;
			child.GetComponent<PowerupScript>().player = this.gameObject;
		}

		SelectSlot(selectedSlot);
	}
	
	void Update() {
		if(!dead) {
			// After waitingTime seconds without a shot, energy refills at 1/refillTime per second;
			// with refillTime 2, one unit takes two seconds. The clamp to firingEnergy happens on
			// the first frame after the value reaches or passes it.
			if(currentWaitingTime<waitingTime) {
				currentWaitingTime += Time.deltaTime;
			}
			else if(currentFiringEnergy<firingEnergy) {
				currentFiringEnergy += Time.deltaTime/refillTime;
				energyBar.value = currentFiringEnergy*100;
			}
			else {
				currentFiringEnergy = firingEnergy;
				energyBar.value = currentFiringEnergy*100;
			}
		}
		else {
			// While dead, energy drains at ten times the refill rate and is clamped at 0; the
			// return below skips all input handling.
			if(currentFiringEnergy>0) {
				currentFiringEnergy -= Time.deltaTime/refillTime*10;
				energyBar.value = currentFiringEnergy*100;
			}
			else {
				currentFiringEnergy = 0;
				energyBar.value = 0;
			}
			
			return; 
		}

		if(Input.GetKey(KeyCode.Alpha1)) {
			SetColor(0);
		}
		if(Input.GetKey(KeyCode.Alpha2)) {
			SetColor(1);
		}
		if(Input.GetKey(KeyCode.Alpha3)) {
			SetColor(2);
		}
		if(Input.GetKey(KeyCode.Alpha4)) {
			SetColor(3);
		}
		if(Input.GetKey(KeyCode.Alpha5)) {
			SetColor(4);
		}
		RaycastHit hit;
		// Stretches the laser sight's second point to the hit distance along the turret's local z;
		// if the ray hits nothing, its length is left unchanged.
		if(Physics.Raycast(turret.position, turret.forward, out hit)) {
			turret.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0,0,hit.distance));
		}

		if(usingController) { //Using controller
			if(controllerType=="PS4") {
				// GetButtonDown is true for one frame per press, so a press either triggers a
				// non-hold powerup once or fires one bullet. A bullet needs strictly more energy
				// than shotEnergy.
				if(Input.GetButtonDown(joystick + " PS4 Fire")) { //Fire
					if(slotActivated) { //Use slot if is a powerup
						if(!slotObjects[selectedSlot].GetComponent<PowerupScript>().holdToFire) {
							slotObjects[selectedSlot].GetComponent<PowerupScript>().Use();
						}
					}
					else { //Shoot bullet
						if(currentFiringEnergy>shotEnergy) {
							Fire(bullet);
							currentFiringEnergy -= shotEnergy;
							energyBar.value = currentFiringEnergy*100;
							currentWaitingTime = 0;
						}
					}
				}
				// Hold-to-fire powerups are used on every frame the button stays down.
				if(Input.GetButton(joystick + " PS4 Fire")) { //Hold buttons
					if(slotActivated) {
						if(slotObjects[selectedSlot].GetComponent<PowerupScript>().holdToFire) {
							slotObjects[selectedSlot].GetComponent<PowerupScript>().Use();
						}
					}
				}
				// dpadPressed latches so a held D-pad moves only one slot and clears once the axis
				// returns to 0. RoundToInt turns a full press into -1 or +1; from slot 2, +1 gives
				// 3, which wraps to 0.
				if(Input.GetAxis(joystick + " PS4 DPAD Horizontal")!=0 && !dpadPressed && !slotActivated) { //Change slot
					int change = Mathf.RoundToInt(Input.GetAxis(joystick + " PS4 DPAD Horizontal"));

					selectedSlot += change;

					if(selectedSlot<0) {
						selectedSlot += 3;
					}
					else if(selectedSlot>2) {
						selectedSlot -= 3;
					}

					SelectSlot(selectedSlot);
					dpadPressed = true;
				}
				else if(Input.GetAxis(joystick + " PS4 DPAD Horizontal")==0 && dpadPressed) {
					dpadPressed = false;
				}
				// Activation needs an object in the selected slot and no powerup already active.
				if(Input.GetButtonDown(joystick + " PS4 Powerup")) { //Use slot
					if(slotObjects[selectedSlot]!=null && !slotActivated) {
						slotActivated = true;
						slotObjects[selectedSlot].GetComponent<PowerupScript>().Activate();
					}
				}
				Vector2 rightStickInput = new Vector2(Input.GetAxis(joystick + " PS4 R Horizontal"), Input.GetAxis(joystick + " PS4 R Vertical"));
				// A 0.09 dead zone ignores small tilts. Stick up (0,1) gives angle 90 and a target
				// yaw of -45. The turn rate scales with the magnitude squared, so a half tilt
				// turns at a quarter of full speed.
				if(rightStickInput.magnitude>0.09f) {
					float angle = Mathf.Atan2(rightStickInput.y, rightStickInput.x)*180/Mathf.PI;
					turret.localEulerAngles = new Vector3(0, Mathf.LerpAngle(turret.localEulerAngles.y, -angle+45, Time.deltaTime*15*Mathf.Pow(rightStickInput.magnitude,2)), 0);

					if(aimingReticule.activeSelf) {
						// Reticule distance follows tilt: with maxDetectableRange 20 and maxRange
						// 15, a tilt of 0.9 gives 18, which is capped to 15. The 0.001 lift sets
						// it just above the tank's height.
						currentRange = rightStickInput.magnitude * maxDetectableRange;
						
						if(currentRange > maxRange) {
							currentRange = maxRange;
						}
						aimingReticule.transform.position = transform.position + turret.transform.forward*currentRange + new Vector3(0, 0.001f, 0);
					}
				}
				else if(aimingReticule.activeSelf) {
					// Releasing the stick pulls the reticule back under the tank.
					currentRange = 0;
					aimingReticule.transform.position = transform.position + new Vector3(0, 0.001f, 0);
				}
				Vector2 leftStickInput = new Vector2(Input.GetAxis(joystick + " PS4 L Horizontal"), Input.GetAxis(joystick + " PS4 L Vertical"));
				// Any non-zero left stick value moves the tank; this path has no dead zone.
				if(leftStickInput!=new Vector2(0,0)) { //Moving joystick
					MoveTank(leftStickInput);
				}
			}
			else if(controllerType=="XBox") {
				// Xbox input names carry the platform as a suffix, so each OS uses its own input
				// mapping.
				if(Input.GetButtonDown(joystick + " XBox Fire " + platform)) { //Fire
					if(slotActivated) { //Use slot if is a powerup
						if(!slotObjects[selectedSlot].GetComponent<PowerupScript>().holdToFire) {
							slotObjects[selectedSlot].GetComponent<PowerupScript>().Use();
						}
					}
					else { //Shoot bullet
						if(currentFiringEnergy>shotEnergy) {
							Fire(bullet);
							currentFiringEnergy -= shotEnergy;
							energyBar.value = currentFiringEnergy*100;
							currentWaitingTime = 0;
						}
					}
				}
				if(Input.GetButton(joystick + " XBox Fire " + platform)) { //Hold buttons
					if(slotActivated) {
						if(slotObjects[selectedSlot].GetComponent<PowerupScript>().holdToFire) {
							slotObjects[selectedSlot].GetComponent<PowerupScript>().Use();
						}
					}
				}
				if(platform=="PC") {
					if(Input.GetAxis(joystick + " XBox DPAD Horizontal PC")!=0 && !dpadPressed && !slotActivated) { //Change slot
						int change = Mathf.RoundToInt(Input.GetAxis(joystick + " XBox DPAD Horizontal PC"));

						selectedSlot += change;

						if(selectedSlot<0) {
							selectedSlot += 3;
						}
						else if(selectedSlot>2) {
							selectedSlot -= 3;
						}

						SelectSlot(selectedSlot);
						dpadPressed = true;
					}
					else if(Input.GetAxis(joystick + " XBox DPAD Horizontal PC")==0 && dpadPressed) {
						dpadPressed = false;
					}
				}
				else if(platform=="Mac") {
					// This branch has no dpadPressed check. It relies on GetButtonDown firing once
					// per press, and SelectSlot runs every frame.
					if(Input.GetButtonDown(joystick + " XBox DPAD Left Mac") && !slotActivated) { //Change slot
						selectedSlot--;
					}
					else if(Input.GetButtonDown(joystick + " XBox DPAD Right Mac") && !slotActivated) {
						selectedSlot++;
					}

					if(selectedSlot<0) {
						selectedSlot += 3;
					}
					else if(selectedSlot>2) {
						selectedSlot -= 3;
					}

					SelectSlot(selectedSlot);
				}
				else if(platform=="Linux") {
					// Linux checks the D-pad axis first; if there was no axis change and no
					// release, it falls back to the D-pad buttons. SelectSlot then runs every
					// frame.
					if(Input.GetAxis(joystick + " XBox DPAD Horizontal Linux")!=0 && !dpadPressed && !slotActivated) { //Change slot
						int change = Mathf.RoundToInt(Input.GetAxis(joystick + " XBox DPAD Horizontal Linux"));

						selectedSlot += change;

						if(selectedSlot<0) {
							selectedSlot += 3;
						}
						else if(selectedSlot>2) {
							selectedSlot -= 3;
						}

						SelectSlot(selectedSlot);
						dpadPressed = true;
					}
					else if(Input.GetAxis(joystick + " XBox DPAD Horizontal Linux")==0 && dpadPressed) {
						dpadPressed = false;
					}
					else if(!slotActivated) {
						if(Input.GetButtonDown(joystick + " XBox DPAD Left Linux")) { //Change slot
							selectedSlot--;
						}
						else if(Input.GetButtonDown(joystick + " XBox DPAD Right Linux")) {
							selectedSlot++;
						}

						if(selectedSlot<0) {
							selectedSlot += 3;
						}
						else if(selectedSlot>2) {
							selectedSlot -= 3;
						}
					}

					SelectSlot(selectedSlot);
				}
				
				if(Input.GetButtonDown(joystick + " XBox Powerup " + platform)) { //Use slot
					if(slotObjects[selectedSlot]!=null && !slotActivated) {
						slotActivated = true;
						slotObjects[selectedSlot].GetComponent<PowerupScript>().Activate();
					}
				}
				Vector2 rightStickInput = new Vector2(Input.GetAxis(joystick + " XBox R Horizontal " + platform), Input.GetAxis(joystick + " XBox R Vertical " + platform));
				if(rightStickInput.magnitude>0.09f) {
					float angle = Mathf.Atan2(rightStickInput.y, rightStickInput.x)*180/Mathf.PI;
					// The Xbox turn rate uses the cube of the stick magnitude, while the PS4 path
					// uses the square.
					turret.localEulerAngles = new Vector3(0, Mathf.LerpAngle(turret.localEulerAngles.y, -angle+45, Time.deltaTime*15*Mathf.Pow(rightStickInput.magnitude,3)), 0);

					if(aimingReticule.activeSelf) {
						currentRange = rightStickInput.magnitude * maxDetectableRange;
						
						if(currentRange > maxRange) {
							currentRange = maxRange;
						}
						aimingReticule.transform.position = transform.position + turret.transform.forward*currentRange + new Vector3(0, 0.001f, 0);
					}
				}
				else if(aimingReticule.activeSelf) {
					currentRange = 0;
					aimingReticule.transform.position = transform.position + new Vector3(0, 0.001f, 0);
				}
				
				Vector2 leftStickInput = new Vector2(Input.GetAxis(joystick + " XBox L Horizontal"), Input.GetAxis(joystick + " XBox L Vertical"));
				if(leftStickInput!=new Vector2(0,0)) { //Moving joystick
					MoveTank(leftStickInput);
				}
			}
		}
		else { //Using keyboard and mouse
			// Aims at the point under the cursor; flattening the target to the turret's height
			// means the LookAt only turns the turret around the vertical axis.
			Ray rayOrigin = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit rayHit;
			if(Physics.Raycast(rayOrigin, out rayHit)) {
				turret.LookAt(new Vector3(rayHit.point.x, turret.position.y, rayHit.point.z));

				if(aimingReticule.activeSelf) {
					// Range is the horizontal XZ distance from the tank to the cursor hit, capped
					// at maxRange.
					currentRange = Vector2.Distance(new Vector2(rayHit.point.x, rayHit.point.z), new Vector2(transform.position.x, transform.position.z));
					if(currentRange > maxRange) {
						currentRange = maxRange;
					}
					aimingReticule.transform.position = transform.position + turret.transform.forward*currentRange + new Vector3(0, 0.001f, 0);
				}
			}

			if(Input.GetMouseButtonDown(0)) {
				if(slotActivated) {
					if(!slotObjects[selectedSlot].GetComponent<PowerupScript>().holdToFire) {
						slotObjects[selectedSlot].GetComponent<PowerupScript>().Use();
					}
				}
				else {
					if(currentFiringEnergy>shotEnergy) {
						Fire(bullet);
						currentFiringEnergy -= shotEnergy;
						energyBar.value = currentFiringEnergy*100;
						currentWaitingTime = 0;
					}
				}
			}

			if(Input.GetMouseButton(0) && slotActivated && slotObjects[selectedSlot].GetComponent<PowerupScript>().holdToFire) {
				slotObjects[selectedSlot].GetComponent<PowerupScript>().Use();
			}

			// Moves one slot on each frame the wheel reads non-zero, using only its sign;
			// even-numbered players scroll the opposite way.
			if(Input.GetAxis("Mouse ScrollWheel")!=0 && !slotActivated) {
				int change = Mathf.RoundToInt(Mathf.Sign(Input.GetAxis("Mouse ScrollWheel")));
				if(player%2==0) {
					change *= -1;
				}

				selectedSlot += change;

				if(selectedSlot<0) {
					selectedSlot += 3;
				}
				else if(selectedSlot>2) {
					selectedSlot -= 3;
				}

				SelectSlot(selectedSlot);
			}
			
			if(Input.GetMouseButtonDown(1)) {
				if(slotObjects[selectedSlot]!=null && !slotActivated) {
					slotActivated = true;
					slotObjects[selectedSlot].GetComponent<PowerupScript>().Activate();
				}
			}

			Vector2 keyboardInput = new Vector2(0, 0);
			// Each axis counts only while a matching WASD key is held, and only its sign is kept,
			// so each component is -1, 0 or 1.
			if((Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D)) && Input.GetAxis("Horizontal")!=0) {
				keyboardInput = new Vector2(Mathf.Sign(Input.GetAxis("Horizontal")), keyboardInput.y);
			}
			if((Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S)) && Input.GetAxis("Vertical")!=0) {
				keyboardInput = new Vector2(keyboardInput.x, Mathf.Sign(Input.GetAxis("Vertical")));
			}

			if(keyboardInput!=new Vector2(0,0)) {
				// Normalizing makes a diagonal (1,1) into (0.707,0.707), so diagonal moves are not
				// faster.
				Vector2 direction = keyboardInput / keyboardInput.magnitude;
				MoveTank(direction);
			}
		}
	}

	/// <summary>
	/// Eases the heading toward the input direction at a rate of 10*deltaTime, turns the body to
	/// match, and sets horizontal velocity to speed times the input magnitude. The vertical
	/// velocity is saved and added back so falling and jumping continue.
	/// </summary>
	private void MoveTank(Vector2 direction) {
		float angle = Mathf.Atan2(direction.y, direction.x)*180/Mathf.PI;
		float newAngle = Mathf.LerpAngle(lastAngle, angle, Time.deltaTime*10);
		lastAngle = newAngle;
		body.localEulerAngles = new Vector3(0, -newAngle+45, 0);

		Rigidbody rigidBody = GetComponent<Rigidbody>();
		float yVelocity = rigidBody.velocity.y;
		// This vector is the forward direction of yaw 45-newAngle, the same as the body. For
		// newAngle 90: sin 225° = -0.707 and cos 45° = 0.707, giving (-0.707, 0, 0.707), which is
		// forward for yaw -45.
		rigidBody.velocity = new Vector3(Mathf.Sin((newAngle+135)*Mathf.Deg2Rad), 0, Mathf.Cos((newAngle-45)*Mathf.Deg2Rad))*speed*direction.magnitude;
		rigidBody.velocity += new Vector3(0, yVelocity, 0);
	}

	/// <summary>
	/// Spawns the projectile at gunPoint facing the turret, uses the tank's colour for its trail,
	/// records the owner, and adds a random yaw within ±inaccuracy/2. The default of 0 gives a
	/// straight shot. Collisions with the tank's own body box are turned off.
	/// </summary>
	public void Fire(GameObject projectile, float inaccuracy = 0) {
		GameObject newProjectile = Instantiate(projectile, gunPoint.position, turret.transform.rotation);
		newProjectile.GetComponent<TrailRenderer>().material = coloredPieces[0].material;
		newProjectile.GetComponent<BulletScript>().player = player;
		newProjectile.transform.localEulerAngles += new Vector3(0, Random.Range(-inaccuracy/2, inaccuracy/2), 0);

		Physics.IgnoreCollision(body.GetComponent<BoxCollider>(), newProjectile.GetComponent<CapsuleCollider>(), true);
		GetComponent<AudioSource>().clip = sounds[0];
		GetComponent<AudioSource>().Play();
	}

	public void Throw(GameObject projectile, float distance) {
		// This is the speed for a 45-degree launch from height launchPoint.y to land at y = 0 a
		// horizontal distance away. For distance 10, height 0 and gravity 9.81, the speed is
		// 10*sqrt(0.981), about 9.9.
		float velo = distance * Mathf.Sqrt(-Physics.gravity.y / (distance + launchPoint.position.y));
		projectile.GetComponent<Rigidbody>().velocity = launchPoint.forward * velo;
	}

	/// <summary>
	/// Switches the body collider to jumpMaterial and sets velocity straight up to 6, which
	/// replaces any horizontal velocity.
	/// </summary>
	void Jump() {
		body.GetComponent<BoxCollider>().material = jumpMaterial;
		GetComponent<Rigidbody>().velocity = new Vector3(0, 6, 0);
		GetComponent<AudioSource>().clip = sounds[2];
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Lives are clamped at 0 and smoke is shown on any hit while lives remain. The dead check
	/// means Explode runs once per death even if more hits arrive.
	/// </summary>
	public void TakeDamage(int damage, int fromPlayer) {
		if(lives>0) {
			lives -= damage;
			if(lives<0) {
				lives = 0;
			}
			if(player>2) {
				livesText.text = lives.ToString() + "x";
			}
			else {
				livesText.text = "x" + lives.ToString();
			}
			smoke.SetActive(true);
		}

		if(lives<=0 && !dead) {
			Explode(fromPlayer);
		}
	}

	/// <summary>
	/// Passes the attacker's number and 1 to GameScript.UpdateScores, hides the laser and switches
	/// to material 5. Setting dead makes Update drain energy and ignore input until Respawn clears
	/// it.
	/// </summary>
	private void Explode(int fromPlayer) {
		Camera.main.GetComponent<GameScript>().UpdateScores(fromPlayer, 1);

		turret.GetComponent<LineRenderer>().enabled = false;
		SetColor(5);
		GetComponent<AudioSource>().clip = sounds[1];
		GetComponent<AudioSource>().Play();
		dead = true;
		StartCoroutine(Respawn());
	}

	/// <summary>
	/// After two seconds, restores the player's colour and full energy and sets lives to a fixed 2.
	/// The spawn index is player-1 + (level-1)*4; player 3 on level 2 uses entry 6, with its x and
	/// y used as world x and z at height 0.
	/// </summary>
	private IEnumerator Respawn() {
		yield return new WaitForSeconds(2);
		turret.GetComponent<LineRenderer>().enabled = true;
		SetColor(player-1);
		GetComponent<AudioSource>().clip = sounds[1];
		GetComponent<AudioSource>().Play();
		currentFiringEnergy = firingEnergy;
		lives = 2;
		if(player>2) {
			livesText.text = lives.ToString() + "x";
		}
		else {
			livesText.text = "x" + lives.ToString();
		}
		dead = false;

		Vector3 position = new Vector3(Camera.main.GetComponent<GameScript>().positions[player-1 + (Camera.main.GetComponent<GameScript>().level-1)*4].x, 
			0, Camera.main.GetComponent<GameScript>().positions[player-1 + (Camera.main.GetComponent<GameScript>().level-1)*4].y);
		transform.position = position;
		smoke.SetActive(false);
	}

	/// <summary>
	/// The first four coloredPieces and the laser get materials[color], so color must be a valid
	/// index into materials.
	/// </summary>
	public void SetColor(int color) {
		for(int i=0;i<4;i++) {
			coloredPieces[i].material = materials[color];
			turret.GetComponent<LineRenderer>().material = materials[color];
		}
	}

	/// <summary>
	/// Touching a Ground trigger clears the body's physic material; leaving it restores
	/// jumpMaterial. OnTriggerStay repeats this on every physics step of contact.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		if(col.tag == "Ground") {
			grounded = true;
			body.GetComponent<BoxCollider>().material = null;
		}
	}

	void OnTriggerStay(Collider col) {
		if(col.tag == "Ground") {
			grounded = true;
			body.GetComponent<BoxCollider>().material = null;
		}
	}

	void OnTriggerExit(Collider col) {
		if(col.tag == "Ground") {
			grounded = false;
			body.GetComponent<BoxCollider>().material = jumpMaterial;
		}
	}

	/// <summary>
	/// Shows the selected slot at full alpha and dims the other two to 0.5.
	/// </summary>
	void SelectSlot(int slot) {
		for(int i=0;i<3;i++) {
			if(i==slot) {
				slots[i].color = new Vector4(1, 1, 1, 1);
			}
			else {
				slots[i].color = new Vector4(1, 1, 1, 0.5f);
			}
		}
	}

	/// <summary>
	/// Fills only the first empty slot; setting i to 3 ends the loop, and nothing happens if all
	/// three are full. Slots 0, 1 and 2 sit at local z offsets -3, 0 and 3. The new item starts at
	/// 2% scale and Appear grows it.
	/// </summary>
	public void GetPowerUp(GameObject powerup) {
		for(int i=0;i<3;i++) {
			if(slotObjects[i]==null) {
				GameObject newPowerup = Instantiate(powerup, slotsParent.transform.position + new Vector3(0, 1, 0), slotsParent.transform.rotation);
				newPowerup.GetComponent<PowerupScript>().slot = i;
				newPowerup.GetComponent<PowerupScript>().player = this.gameObject;
				newPowerup.transform.parent = slotsParent.transform;
				newPowerup.transform.localPosition += new Vector3(0, 0, -3+i*3);
				slotObjects[i] = newPowerup;

				newPowerup.transform.localScale *= 0.02f;
				StartCoroutine(Appear(newPowerup));
				i=3;
			}
		}
	}

	/// <summary>
	/// Each run waits for the end of a frame, moves the scale 10*deltaTime of the way toward 1
	/// (about a sixth at 60 fps), and starts itself again until x reaches 0.98, then snaps the
	/// scale to exactly 1.
	/// </summary>
	private IEnumerator Appear(GameObject item) {
		yield return new WaitForEndOfFrame();
		item.transform.localScale = Vector3.Lerp(item.transform.localScale, new Vector3(1,1,1), 10*Time.deltaTime);
		if(item.transform.localScale.x<0.98f) {
			StartCoroutine(Appear(item));
		}
		else {
			item.transform.localScale = new Vector3(1,1,1);
		}
	}
}
