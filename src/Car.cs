/*
 * Drives a car along lanes in four compass directions. Each frame it eases its rigidbody velocity
 * toward speed, pulls itself onto the current lane's line and rotates toward its heading. Trigger
 * contacts drive the rest. Entering a TrafficIntersection either stops the car until the light
 * matches its direction or picks a lane to turn into. Meeting a car ahead stops it until a
 * coroutine finds the way clear. A chosen turn is held in _turnAtLane and completed by TurnAtLane
 * once the car gets within one unit of that lane.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehavclops
{
	public float speed;

	public event System.Action DirectionDidChange;

	public ParticleSystem exhaust;

	private bool _isStoppedAtIntersection;
	private bool _isStoppedForCar;
	/// <summary>
	/// True while either the light or a car ahead is holding this car. Move and CarSound both read
	/// it.
	/// </summary>
	public bool IsStopped { get { return _isStoppedAtIntersection || _isStoppedForCar; } }

	private TrafficIntersection _intersection;
	private bool _isListeningToIntersection;

	public CarSpawnZone _currentLane;
	private CarSpawnZone _turnAtLane;

	/// <summary>
	/// Starts at 1 when NearCar stops the car and counts one-second checks spent blocked.
	/// CheckForBehindCar despawns the blocking car once this passes 6.
	/// </summary>
	private int _stuckBehindCarCount = 0;

	public enum Direction
	{
		North = 0,
		South = 1,
		East = 2,
		West = 3
	}

	private Direction _direction;
	public Direction direction
	{
		get { return _direction; }
		// Raises DirectionDidChange on every assignment, including one that keeps the same value.
		set
		{
			_direction = value;
			if (DirectionDidChange != null) DirectionDidChange();
		}
	}

	/// <summary>
	/// Clears the lane state, velocity and both stop flags. It snaps the rotation to whatever
	/// direction is currently set, so the direction should be assigned before calling this.
	/// </summary>
	public void Reset()
	{
		_currentLane = null;
		_turnAtLane = null;
		Cached<Rigidbody2D>().velocity = Vector2.zero;
		LocalEulerAngles = new Vector3(0f, 0f, GetRotationForDirection());
		_isStoppedForCar = false;
		_isStoppedAtIntersection = false;
	}


	public void Update()
	{
		Move();
		Turn();
		TurnAtLane();
	}

	private void Move()
	{
		// Paused or stopped cars keep 70% of their velocity each frame instead of halting at once,
		// and the exhaust drops to 5.
		if (!Game.Instance.IsActive || IsStopped)
		{
			Cached<Rigidbody2D>().velocity = Vector2.Lerp(Cached<Rigidbody2D>().velocity, Vector2.zero, 0.3f);
			exhaust.emissionRate = 5f;
			return;
		}

		// Speed closes 20% of the gap to the target each frame: from rest toward 10 the first
		// frame gives 2. Rebuilding the vector from the heading discards last frame's sideways
		// correction before AlignToLane adds a new one.
		Cached<Rigidbody2D>().velocity = GetVectorForDirection() * Mathf.Lerp(Cached<Rigidbody2D>().velocity.magnitude, speed, 0.2f);
		exhaust.emissionRate = 20f;

		AlignToLane();
	}

	private void Turn()
	{
		// Turns at most 500 degrees per second toward the heading, taking the shorter way around.
		LocalEulerAngles = new Vector3(0f, 0f, Mathf.MoveTowardsAngle(LocalEulerAngles.z, GetRotationForDirection(), Time.deltaTime*500f));
	}


	/// <summary>
	/// Adds sideways velocity equal to five times the offset from the lane line. A north-bound car
	/// 0.4 units east of its lane gets -2 added to x.
	/// </summary>
	private void AlignToLane()
	{
		if (_currentLane == null) return;
		if (direction == Direction.North || direction == Direction.South)
		{
			var distance = _currentLane.transform.position.x - Position.x;
			Cached<Rigidbody2D>().velocity += new Vector2(distance * 5f, 0);
		}
		else
		{
			var distance = _currentLane.transform.position.y - Position.y;
			Cached<Rigidbody2D>().velocity += new Vector2(0, distance * 5f);
		}
	}


	/// <summary>
	/// Fires once the car comes within one unit of the target lane's line along its travel axis. It
	/// then sets that coordinate to exactly one unit short, so the car starts the new lane at a
	/// fixed offset.
	/// </summary>
	private void TurnAtLane()
	{
		if (_turnAtLane == null) return;
		var position = Position;
		var lanePosition = _turnAtLane.transform.position;
		if (direction == Direction.North && position.y >= lanePosition.y - 1f)
		{
			position.y = lanePosition.y - 1f;
			CompleteTurn(_turnAtLane.direction, position);
		}
		else if (direction == Direction.South && position.y <= lanePosition.y + 1f)
		{
			position.y = lanePosition.y + 1f;
			CompleteTurn(_turnAtLane.direction, position);

		}
		else if (direction == Direction.East && position.x >= lanePosition.x - 1f)
		{
			position.x = lanePosition.x - 1f;
			CompleteTurn(_turnAtLane.direction, position);
		}
		else if (direction == Direction.West && position.x <= lanePosition.x + 1f)
		{
			position.x = lanePosition.x + 1f;
			CompleteTurn(_turnAtLane.direction, position);
		}
	}

	/// <summary>
	/// Assigning direction here raises DirectionDidChange. The target lane becomes the lane that
	/// AlignToLane steers toward.
	/// </summary>
	private void CompleteTurn(Direction dir, Vector3 pos)
	{
		Position = pos;
		direction = dir;
		_currentLane = _turnAtLane;
		_turnAtLane = null;
	}


	public void OnTriggerEnter2D(Collider2D coll)
	{
		var intersection = coll.GetComponent<TrafficIntersection>();
		if (intersection != null)
		{
			EnterIntersection(intersection);
		}
		var otherCar = coll.GetComponent<Car>();
		if (otherCar != null)
		{
			NearCar(otherCar);
		}
	}


	/// <summary>
	/// Any car leaving the trigger clears the car stop, whichever car it is.
	/// </summary>
	public void OnTriggerExit2D(Collider2D coll)
	{
		var otherCar = coll.GetComponent<Car>();
		if (otherCar == null) return;
		_isStoppedForCar = false;
	}


	/// <summary>
	/// A red light stops the car and leaves _intersection set for the state callback. On a green
	/// light the car may choose a turn at once. If it goes straight, _intersection stays set until
	/// another intersection replaces it.
	/// </summary>
	private void EnterIntersection(TrafficIntersection intersection)
	{
		_intersection = intersection;

		if (!CanGo(_intersection))
		{
			StopAtIntersection();
		}
		else if (ShouldTurn(_intersection))
		{
			TriggerTurn();
		}
	}


	/// <summary>
	/// The flag is paired with the subscription so that OnDisable and GoAtIntersection each
	/// unsubscribe only once.
	/// </summary>
	private void StopAtIntersection()
	{
		_isStoppedAtIntersection = true;
		_intersection.DidChangeState += IntersectionDidChange;
		_isListeningToIntersection = true;
	}

	public void OnDisable()
	{
		if (_isListeningToIntersection)
		{
			_intersection.DidChangeState -= IntersectionDidChange;
			_isListeningToIntersection = false;
		}
	}


	/// <summary>
	/// State changes that are not green for this car's direction are ignored, and the car stays
	/// subscribed.
	/// </summary>
	private void IntersectionDidChange()
	{
		if (_intersection == null) return;
		if (CanGo(_intersection))
		{
			GoAtIntersection();
		}
	}


	private void GoAtIntersection()
	{
		_intersection.DidChangeState -= IntersectionDidChange;
		_isStoppedAtIntersection = false;
		_isListeningToIntersection = false;
		if (ShouldTurn(_intersection))
		{
			TriggerTurn();
		}
		_intersection = null;
	}


	/// <summary>
	/// Picks a side road and stores its lane for TurnAtLane. It then clears _intersection so the
	/// car no longer tracks this intersection.
	/// </summary>
	private void TriggerTurn()
	{
		var turnDirection = GetTurnDirection(_intersection);
		if (!_intersection.lanes.ContainsKey(turnDirection))
		{
			Debug.LogWarning("intersection does not have lane   " + _intersection.name + "   " + turnDirection);
		}
		var turnLane = _intersection.lanes[turnDirection];
		_turnAtLane = turnLane;
		_intersection = null;
	}

	private bool CanGo(TrafficIntersection intersection)
	{
		if (direction == Direction.North)
			return intersection.state == TrafficIntersection.State.NorthGreen;
		if (direction == Direction.South)
			return intersection.state == TrafficIntersection.State.SouthGreen;
		if (direction == Direction.East)
			return intersection.state == TrafficIntersection.State.EastGreen;
		if (direction == Direction.West)
			return intersection.state == TrafficIntersection.State.WestGreen;
		return false;
	}

	/// <summary>
	/// A missing road straight ahead forces a turn. Otherwise the car turns half the time when a
	/// cross street exists.
	/// </summary>
	private bool ShouldTurn(TrafficIntersection intersection)
	{
		if (NeedsToTurn(intersection)) return true;
		if (!CanTurn(intersection)) return false;
		return Random.value < 0.5f;
	}

	private bool NeedsToTurn(TrafficIntersection intersection)
	{
		if (direction == Direction.North)
			return !intersection.north;
		if (direction == Direction.South)
			return !intersection.south;
		if (direction == Direction.East)
			return !intersection.east;
		if (direction == Direction.West)
			return !intersection.west;
		return false;
	}

	private bool CanTurn(TrafficIntersection intersection)
	{
		if (direction == Direction.North)
			return intersection.east || intersection.west;
		if (direction == Direction.South)
			return intersection.east || intersection.west;
		if (direction == Direction.East)
			return intersection.north || intersection.south;
		if (direction == Direction.West)
			return intersection.north || intersection.south;
		return false;
	}

	private bool IsCarOncoming()
	{
		var minCorner = Position + Cached<Transform>().up * 2f + Cached<Transform>().right * -3.5f;
		var maxCorner = Position + Cached<Transform>().up * 14f + Cached<Transform>().right * -0.7f;

		var colls = Physics2D.OverlapAreaAll(minCorner.ToVector2(), maxCorner.ToVector2(), LayerMask.GetMask(Layers.Car));

		if (colls == null || colls.Length == 0)
		{
			return false;
		}
		var carFound = false;
		foreach (var coll in colls)
		{
			var otherCar = coll.GetComponent<Car>();
			if (otherCar != null && otherCar.direction != direction)
			{
				carFound = true;
				break;
			}
		}
		return carFound;
	}


	/// <summary>
	/// The coin flip only decides which side is checked first. With one cross street the car always
	/// takes it. With none, it logs a warning and keeps its heading.
	/// </summary>
	private Direction GetTurnDirection(TrafficIntersection intersection)
	{
		var coinFlip = Random.value > 0.5f;
		switch (direction)
		{
			case Direction.North:
				if (coinFlip)
				{
					if (intersection.east) return Direction.East;
					if (intersection.west) return Direction.West;
				}
				else
				{
					if (intersection.west) return Direction.West;
					if (intersection.east) return Direction.East;
				}
				break;

			case Direction.South:
				if (coinFlip)
				{
					if (intersection.east) return Direction.East;
					if (intersection.west) return Direction.West;
				}
				else
				{
					if (intersection.west) return Direction.West;
					if (intersection.east) return Direction.East;
				}
				break;
			case Direction.East:
				if (coinFlip)
				{
					if (intersection.north) return Direction.North;
					if (intersection.south) return Direction.South;
				}
				else
				{
					if (intersection.south) return Direction.South;
					if (intersection.north) return Direction.North;
				}
				break;

			case Direction.West:
				if (coinFlip)
				{
					if (intersection.north) return Direction.North;
					if (intersection.south) return Direction.South;
				}
				else
				{
					if (intersection.south) return Direction.South;
					if (intersection.north) return Direction.North;
				}
				break;
		}
		Debug.LogWarning("Car can't turn");

		return direction;
	}

	/// <summary>
	/// Stops only when the other car lies ahead, meaning the delta's direction has a positive dot
	/// product with this car's up vector. In a queue the rear car stops and the leader keeps going.
	/// </summary>
	private void NearCar(Car otherCar)
	{
		var delta = new VectorDelta(Position, otherCar.Position);
		var dot = Vector3.Dot(delta.direction, Cached<Transform>().up);
		if (dot > 0)
		{
			_isStoppedForCar = true;
			_stuckBehindCarCount = 1;
			StartCoroutine(CheckForBehindCar());
		}
	}


	/// <summary>
	/// Each second it checks whether any car other than this one overlaps this car's box collider.
	/// If one does, it increments the count and reschedules itself. On the sixth such check the
	/// count reaches 7 and the overlapping car is passed to TrashMan.despawn. If no other car
	/// overlaps, the car stop clears.
	/// </summary>
	private IEnumerator CheckForBehindCar()
	{
		yield return new WaitForSeconds(1f);
		var colls = Physics2D.OverlapAreaAll(Cached<BoxCollider2D>().bounds.min.ToVector2(), Cached<BoxCollider2D>().bounds.max.ToVector2(), LayerMask.GetMask(Layers.Car));
		if (colls == null || colls.Length == 0)
		{
			yield break;
		}
		var behindCar = false;
		Car otherCar = null;
		foreach (var coll in colls)
		{
			otherCar = coll.GetComponent<Car>();
			if (otherCar != null && otherCar != this)
			{
				behindCar = true;
				break;
			}
		}
		if (behindCar)
		{
			_stuckBehindCarCount++;
			StartCoroutine(CheckForBehindCar());
			if (_stuckBehindCarCount > 6)
			{
				TrashMan.despawn(otherCar.gameObject);
			}
		}
		else
		{
			_isStoppedForCar = false;
		}
	}


	/// <summary>
	/// Z angles run counterclockwise with north at 0, so west is 90 and east is 270. These match
	/// the vectors in GetVectorForDirection.
	/// </summary>
	private float GetRotationForDirection()
	{
		switch (direction)
		{
			case Direction.North:
				return 0f;
			case Direction.South:
				return 180f;
			case Direction.West:
				return 90f;
			case Direction.East:
				return 270f;
			default:
				return 0f;
		}
	}

	private Vector2 GetVectorForDirection()
	{
		switch (direction)
		{
			case Direction.North:
				return new Vector3(0f, 1f);
			case Direction.South:
				return new Vector3(0f, -1f);
			case Direction.West:
				return new Vector3(-1f, 0f);
			case Direction.East:
				return new Vector3(1f, 0f);
			default:
				return Vector3.zero;
		}
	}
}
