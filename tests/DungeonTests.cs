// Dungeon mode: the game start, choosing a dungeon, the level's layout, room spawns, the level's end.
using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests
{
    [Fact]
    public void GenerateLevelJoinsRoomsCorridorsAndTurnsAtTheirConnections()
    {
        Play.Dungeon(seed: 7);
        var pieces = EngineHost.Objects.Where(go => go.transform.parent == null && char.IsDigit(go.name[0])).ToList();
        GameObject first = pieces.Single(p => p.name.StartsWith("100_room"));
        Assert.Equal(Vector3.zero, first.transform.position);
        Assert.Contains(pieces, p => p.name.Contains("_corridor"));
        Assert.Contains(pieces, p => p != first && p.name.Contains("_room"));
        var connections = pieces.SelectMany(p => p.transform.Cast<Transform>().Where(t => t.name.StartsWith("_connection"))
            .Select(t => (piece: p, at: t.position))).ToList();
        foreach (GameObject piece in pieces.Where(p => p != first))
            Assert.Contains(connections, c => c.piece != piece && connections.Any(o => o.piece == piece && (o.at - c.at).magnitude < 0.01f));
        Play.NoErrors();
    }
}
