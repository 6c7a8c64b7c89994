/*
 * Builds a random dungeon when play starts by chaining prefab pieces through child connector
 * transforms. OnEnable spawns a first room. ConnectCorridor then adds a corridor on every open
 * side of a piece except the one it was entered from. Each corridor randomly continues into a room
 * (ConnectRoom) or a turn piece (ConnectTurn), and both of those call ConnectCorridor again on the
 * new piece. The times argument drops by one per call, and ConnectRoom and ConnectTurn end a
 * branch once it is below 1. Although the component is marked to run in edit mode, it generates
 * nothing outside play mode.
 */
using System;
using UnityEngine;


[Serializable]
[ExecuteInEditMode]
public class GenerateLevel : MonoBehaviour
{
	public GameObject[] rooms;
	public GameObject[] corridorsVertical;
	public GameObject[] corridorsHorizontal;
	public GameObject[] corridorsLinkUp;
	public GameObject[] corridorsLinkDown;
	public GameObject[] corridorsLinkLeft;
	public GameObject[] corridorsLinkRight;

	public virtual void OnEnable()
	{
		if (!Application.isPlaying) return;
		// Integer Random.Range excludes its max, so 0..13 divided by 5 picks room 0, 1 or 2 (10 to
		// 13 give 2).
		GameObject firstRoom = GameObject.Instantiate(this.rooms[UnityEngine.Random.Range(0, 14) / 5]);
		// Puts the first room at the world origin.
		firstRoom.transform.position = Vector3.zero;
		// Each piece's name is prefixed with the times value it was spawned at; the first room
		// uses 100.
		firstRoom.name = "100_" + firstRoom.name;
		// Starting at 10, rooms or turns are spawned at times 9, 7, 5, 3 and 1 along a branch. The
		// room at 1 still gets corridors with times 0, whose next step returns at once, so each
		// branch ends in open corridors.
		this.ConnectCorridor(firstRoom, CONNECT_POINT.NONE, 10);
	}

	public virtual void ConnectCorridor(GameObject room1, CONNECT_POINT alreadyConnected, int times)
	{
		GameObject corridor = null;
		Transform corridorLeft = null;
		Transform corridorRight = null;
		Transform corridorUp = null;
		Transform corridorDown = null;
		// Find gives null when a piece lacks that connector, which is how a piece's open sides are
		// expressed.
		Transform roomLeft = room1.transform.Find("_connectionLeft");
		Transform roomRight = room1.transform.Find("_connectionRight");
		Transform roomUp = room1.transform.Find("_connectionUp");
		Transform roomDown = room1.transform.Find("_connectionDown");
		// Drawn once per call, so the up and down corridors share it: 0..8 divided by 5 gives 0
		// for 0 to 4 and 1 for 5 to 8.
		int verticalIndex = UnityEngine.Random.Range(0, 9) / 5;
		if (roomLeft != null && alreadyConnected != CONNECT_POINT.LEFT)
		{
			corridor = GameObject.Instantiate(this.corridorsHorizontal[0]);
			corridor.name = times + "_" + corridor.name;
			corridorRight = corridor.transform.Find("_connectionRight");
			// The connectors meet exactly when the corridor root is unrotated and unscaled and its
			// connector is a direct child, since localPosition is then the world offset.
			corridor.transform.position = roomLeft.position - corridorRight.localPosition;
			// Five of the nine values (0 to 4) give 0, so a corridor leads to a room with chance
			// 5/9 and to a turn otherwise.
			if (UnityEngine.Random.Range(0, 9) / 5 == 0)
			{
				this.ConnectRoom(corridor, CONNECT_POINT.LEFT, times - 1);
			}
			else
			{
				this.ConnectTurn(corridor, CONNECT_POINT.LEFT, times - 1);
			}
		}
		if (roomRight != null && alreadyConnected != CONNECT_POINT.RIGHT)
		{
			corridor = GameObject.Instantiate(this.corridorsHorizontal[0]);
			corridor.name = times + "_" + corridor.name;
			corridorLeft = corridor.transform.Find("_connectionLeft");
			corridor.transform.position = roomRight.position - corridorLeft.localPosition;
			if (UnityEngine.Random.Range(0, 9) / 5 == 0)
			{
				this.ConnectRoom(corridor, CONNECT_POINT.RIGHT, times - 1);
			}
			else
			{
				this.ConnectTurn(corridor, CONNECT_POINT.RIGHT, times - 1);
			}
		}
		if (roomUp != null && alreadyConnected != CONNECT_POINT.UP)
		{
			corridor = GameObject.Instantiate(this.corridorsVertical[verticalIndex]);
			corridor.name = times + "_" + corridor.name;
			corridorDown = corridor.transform.Find("_connectionDown");
			corridor.transform.position = roomUp.position - corridorDown.localPosition;
			if (UnityEngine.Random.Range(0, 9) / 5 == 0)
			{
				this.ConnectRoom(corridor, CONNECT_POINT.UP, times - 1);
			}
			else
			{
				this.ConnectTurn(corridor, CONNECT_POINT.UP, times - 1);
			}
		}
		if (roomDown != null && alreadyConnected != CONNECT_POINT.DOWN)
		{
			corridor = GameObject.Instantiate(this.corridorsVertical[verticalIndex]);
			corridor.name = times + "_" + corridor.name;
			corridorUp = corridor.transform.Find("_connectionUp");
			corridor.transform.position = roomDown.position - corridorUp.localPosition;
			if (UnityEngine.Random.Range(0, 9) / 5 == 0)
			{
				this.ConnectRoom(corridor, CONNECT_POINT.DOWN, times - 1);
			}
			else
			{
				this.ConnectTurn(corridor, CONNECT_POINT.DOWN, times - 1);
			}
		}
	}

	public virtual void ConnectRoom(GameObject corridor, CONNECT_POINT where, int times)
	{
		GameObject room = null;
		Transform corridorConnection = null;
		Transform roomConnection = null;
		CONNECT_POINT connectPoint = default(CONNECT_POINT);
		int roomIndex = 0;
		Debug.Log("times: " + times);
		// Below 1 the branch stops, leaving this corridor open at its far end.
		if (times < 1)
		{
			return;
		}
		// where is the side the corridor extends toward. The new room joins with its opposite
		// connector, and that opposite side is passed on so ConnectCorridor does not add a
		// corridor back along it.
		if (where == CONNECT_POINT.LEFT)
		{
			connectPoint = CONNECT_POINT.RIGHT;
			// 10..18 divided by 5 gives rooms 2 or 3 for sideways joins. Up joins draw 0..18 for
			// rooms 0 to 3, and down joins draw 0..8 for rooms 0 or 1.
			roomIndex = UnityEngine.Random.Range(10, 19) / 5;
			room = GameObject.Instantiate(this.rooms[roomIndex]);
			room.name = times + "_" + room.name;
			corridorConnection = corridor.transform.Find("_connectionLeft");
			roomConnection = room.transform.Find("_connectionRight");
		}
		else if (where == CONNECT_POINT.RIGHT)
		{
			connectPoint = CONNECT_POINT.LEFT;
			roomIndex = UnityEngine.Random.Range(10, 19) / 5;
			room = GameObject.Instantiate(this.rooms[roomIndex]);
			room.name = times + "_" + room.name;
			corridorConnection = corridor.transform.Find("_connectionRight");
			roomConnection = room.transform.Find("_connectionLeft");
		}
		else if (where == CONNECT_POINT.UP)
		{
			connectPoint = CONNECT_POINT.DOWN;
			roomIndex = UnityEngine.Random.Range(0, 19) / 5;
			room = GameObject.Instantiate(this.rooms[roomIndex]);
			room.name = times + "_" + room.name;
			corridorConnection = corridor.transform.Find("_connectionUp");
			roomConnection = room.transform.Find("_connectionDown");
		}
		else if (where == CONNECT_POINT.DOWN)
		{
			connectPoint = CONNECT_POINT.UP;
			roomIndex = UnityEngine.Random.Range(0, 9) / 5;
			room = GameObject.Instantiate(this.rooms[roomIndex]);
			room.name = times + "_" + room.name;
			corridorConnection = corridor.transform.Find("_connectionDown");
			roomConnection = room.transform.Find("_connectionUp");
		}
		// Same connector alignment as the corridors in ConnectCorridor.
		room.transform.position = corridorConnection.position - roomConnection.localPosition;
		this.ConnectCorridor(room, connectPoint, times - 1);
	}

	public virtual void ConnectTurn(GameObject corridor, CONNECT_POINT where, int times)
	{
		GameObject turn = null;
		Transform corridorConnection = null;
		Transform turnConnection = null;
		CONNECT_POINT connectPoint = default(CONNECT_POINT);
		int turnIndex = 0;
		if (times < 1)
		{
			return;
		}
		// Up and down turns use this 0 or 1 index; left and right redraw it below as 0, 1 or 2.
		turnIndex = UnityEngine.Random.Range(0, 9) / 5;
		if (where == CONNECT_POINT.LEFT)
		{
			turnIndex = UnityEngine.Random.Range(0, 14) / 5;
			connectPoint = CONNECT_POINT.RIGHT;
			// A corridor running left ends in a piece that links on its right side, so that
			// piece's _connectionRight is matched to the corridor's left end.
			turn = GameObject.Instantiate(this.corridorsLinkRight[turnIndex]);
			turn.name = times + "_" + turn.name;
			corridorConnection = corridor.transform.Find("_connectionLeft");
			turnConnection = turn.transform.Find("_connectionRight");
		}
		else if (where == CONNECT_POINT.RIGHT)
		{
			turnIndex = UnityEngine.Random.Range(0, 14) / 5;
			connectPoint = CONNECT_POINT.LEFT;
			turn = GameObject.Instantiate(this.corridorsLinkLeft[turnIndex]);
			turn.name = times + "_" + turn.name;
			corridorConnection = corridor.transform.Find("_connectionRight");
			turnConnection = turn.transform.Find("_connectionLeft");
		}
		else if (where == CONNECT_POINT.UP)
		{
			connectPoint = CONNECT_POINT.DOWN;
			turn = GameObject.Instantiate(this.corridorsLinkDown[turnIndex]);
			turn.name = times + "_" + turn.name;
			corridorConnection = corridor.transform.Find("_connectionUp");
			turnConnection = turn.transform.Find("_connectionDown");
		}
		else if (where == CONNECT_POINT.DOWN)
		{
			connectPoint = CONNECT_POINT.UP;
			turn = GameObject.Instantiate(this.corridorsLinkUp[turnIndex]);
			turn.name = times + "_" + turn.name;
			corridorConnection = corridor.transform.Find("_connectionDown");
			turnConnection = turn.transform.Find("_connectionUp");
		}
		turn.transform.position = corridorConnection.position - turnConnection.localPosition;
		// The turn is then grown like a room: corridors are added on each of its other connectors.
		this.ConnectCorridor(turn, connectPoint, times - 1);
	}

	public GenerateLevel()
	{
	}
}
