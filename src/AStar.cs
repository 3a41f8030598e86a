using UnityEngine;
using System.Collections.Generic;

// A walkable grid over the terrain tiles (cells of CellSize), buildings' bounds marked unwalkable, and an A* search
// over the 8 neighbours of a cell (no cutting of blocked corners).
[System.Serializable]
public class AStar : MonoBehaviour
{
	[System.NonSerialized]
	public static AStar instance;
	public float CellSize = 2f;
	public int MaxSearch = 5000;
	private List<Rect> _tiles = new List<Rect>();
	private Dictionary<(int, int), int> _blocked = new Dictionary<(int, int), int>();

	void Awake() { instance = this; }

	void Start()
	{
		Terrain terrain = (Terrain)FindObjectOfType(typeof(Terrain));
		CreateTileGraph(terrain);
	}

	public void CreateTileGraph(Terrain terrain)
	{
		Vector3 p = terrain.transform.position, s = terrain.terrainData.size;
		Rect tile = new Rect(p.x, p.z, s.x, s.z);
		if (!_tiles.Contains(tile)) _tiles.Add(tile);
	}

	public void MakeWalkable(Bounds bounds) { Mark(bounds, -1); }
	public void MakeUnwalkable(Bounds bounds) { Mark(bounds, 1); }

	// Blockers are counted per cell, so opening one building keeps the cells another one covers.
	private void Mark(Bounds bounds, int add)
	{
		int x0 = Cell(bounds.min.x), x1 = Cell(bounds.max.x), z0 = Cell(bounds.min.z), z1 = Cell(bounds.max.z);
		for (int x = x0; x <= x1; x++)
			for (int z = z0; z <= z1; z++)
			{
				var k = (x, z);
				int n;
				_blocked.TryGetValue(k, out n);
				if (n + add > 0) _blocked[k] = n + add; else _blocked.Remove(k);
			}
	}

	private int Cell(float v) { return Mathf.FloorToInt(v / CellSize); }
	private Vector3 Centre(int x, int z, float y) { return new Vector3((x + 0.5f) * CellSize, y, (z + 0.5f) * CellSize); }

	public bool IsWalkable(Vector3 position) { return Walkable(Cell(position.x), Cell(position.z)); }

	private bool Walkable(int x, int z)
	{
		if (_blocked.ContainsKey((x, z))) return false;
		Vector2 c = new Vector2((x + 0.5f) * CellSize, (z + 0.5f) * CellSize);
		foreach (Rect tile in _tiles)
			if (tile.Contains(c)) return true;
		return false;
	}

	// The cell centres from 'from' to 'to' (which ends the list when reached); when 'to' can't be reached, the path
	// leads to the reachable cell nearest to it (searching at most MaxSearch cells). Empty with no terrain.
	public List<Vector3> FindPath(Vector3 from, Vector3 to)
	{
		List<Vector3> path = new List<Vector3>();
		int sx = Cell(from.x), sz = Cell(from.z), gx = Cell(to.x), gz = Cell(to.z);
		if (_tiles.Count == 0) return path;
		var cameFrom = new Dictionary<(int, int), (int, int)>();
		var cost = new Dictionary<(int, int), float>();
		var open = new PriorityQueue<(int, int), float>();
		var closed = new HashSet<(int, int)>();
		var start = (sx, sz);
		var goal = (gx, gz);
		var best = start;
		float bestH = H(sx, sz, gx, gz);
		cost[start] = 0f;
		open.Enqueue(start, bestH);
		for (int searched = 0; open.Count > 0 && searched < MaxSearch; searched++)
		{
			var k = open.Dequeue();
			if (!closed.Add(k)) continue;
			int x = k.Item1, z = k.Item2;
			float h = H(x, z, gx, gz);
			if (h < bestH) { bestH = h; best = k; }
			if (k == goal) break;
			for (int dx = -1; dx <= 1; dx++)
				for (int dz = -1; dz <= 1; dz++)
				{
					if ((dx == 0 && dz == 0) || !Walkable(x + dx, z + dz)) continue;
					if (dx != 0 && dz != 0 && (!Walkable(x + dx, z) || !Walkable(x, z + dz))) continue;
					var n = (x + dx, z + dz);
					float c = cost[k] + ((dx != 0 && dz != 0) ? 1.4142f : 1f);
					float old;
					if (cost.TryGetValue(n, out old) && old <= c) continue;
					cost[n] = c;
					cameFrom[n] = k;
					open.Enqueue(n, c + H(x + dx, z + dz, gx, gz));
				}
		}
		for (var k = best; k != start; k = cameFrom[k])
			path.Insert(0, Centre(k.Item1, k.Item2, from.y));
		if (best == goal) { if (path.Count > 0) path.RemoveAt(path.Count - 1); path.Add(to); }
		return path;
	}

	// Octile distance in cells.
	private static float H(int x, int z, int gx, int gz)
	{
		int dx = Mathf.Abs(gx - x), dz = Mathf.Abs(gz - z);
		return Mathf.Max(dx, dz) + 0.4142f * Mathf.Min(dx, dz);
	}
}
