/*
 * Splits a terrain's area into building lots by recursive halving, leaving gaps between the lots
 * for roads. CreateLotsOnTerrain resets the shared lots list, passes the terrain's ground
 * rectangle to CreateLotsFromRoads, and returns the list the recursion filled. CreateLotsOnRect is
 * a variant with jittered splits and a smaller gap. VisualizeLots draws the current lots as
 * outlines.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LotMaker : MonoBehaviour
{
    /// <summary>
    /// Filled by the recursive methods. Each CreateLotsOnTerrain call replaces it with a new array,
    /// so a list returned earlier is not changed by later calls.
    /// </summary>
    private UnityScript.Lang.Array lots;

    public void Start()
    {
        lots = new UnityScript.Lang.Array();
    }

    public virtual UnityScript.Lang.Array CreateLotsOnTerrain(Terrain terrain)
    {
        this.lots = new UnityScript.Lang.Array();
        // The Rect's x and y map to the world x and z of the terrain's corner.
        var x = terrain.transform.position.x;
        var z = terrain.transform.position.z;
        var width = terrain.terrainData.size.x;
        var height = terrain.terrainData.size.z;
        CreateLotsFromRoads(new Rect(x, z, width, height));
        return lots;
    }

    private void CreateLotsOnRect(Rect rect)
    {
        var minSize = 30f;
        // Rects under 30 on either side become lots after losing 4 from width and height. Their x
        // and y stay the same, so the gap lies along the far edges.
        if (rect.width < minSize || rect.height < minSize)
        {
            rect.width = rect.width - 4f;
            rect.height = rect.height - 4f;
            lots.Add(rect);
        }
        else
        {
            // The axis is random only for squares; otherwise the longer side is the one that gets
            // split.
            var axis = UnityEngine.Random.Range(0, 2);
            if (rect.width > rect.height)
                axis = 0;
            else if (rect.height > rect.width)
                axis = 1;
            var jitter = 5;
            if (axis == 0)
            {
                var half = (int) (rect.width*0.5);
                // int Random.Range excludes its maximum, so the split lands from half-5 to half+4;
                // a rect 60 wide splits at 25 to 34.
                var split = UnityEngine.Random.Range(half - jitter, half + jitter);
                var rect1 = new Rect(rect.x, rect.y, split, rect.height);
                var rect2 = new Rect(rect.x + split, rect.y, rect.width - split, rect.height);
                CreateLotsOnRect(rect1);
                CreateLotsOnRect(rect2);
            }
            else
            {
                if (axis != 1)
                    return;
                var half = (int) (rect.height*0.5);
                var split = UnityEngine.Random.Range(half - jitter, half + jitter);
                var rect1 = new Rect(rect.x, rect.y, rect.width, split);
                var rect2 = new Rect(rect.x, rect.y + split, rect.width, rect.height - split);
                CreateLotsOnRect(rect1);
                CreateLotsOnRect(rect2);
            }
        }
    }

    private void CreateLotsFromRoads(Rect rect)
    {
        var roadWidth = 10;
        var minSize = 33;
        var minLotSize = 5;
        // Rects within 30 of the origin on either axis use a lower threshold of 20, so they keep
        // splitting longer and give smaller lots.
        if (Mathf.Abs(rect.x) < 30.0 || Mathf.Abs(rect.y) < 30.0)
            minSize = 20;
        if (rect.width < minSize || rect.height < minSize)
        {
            // The road width of 10 is taken from width and height only, and leftovers under 5 on
            // either side are dropped.
            rect.width = rect.width - roadWidth;
            rect.height = rect.height - roadWidth;
            if (rect.width < minLotSize || rect.height < minLotSize)
                return;
            lots.Add(rect);
        }
        else
        {
            var axis = UnityEngine.Random.Range(0, 2);
            if (rect.width > rect.height)
                axis = 0;
            else if (rect.height > rect.width)
                axis = 1;
            if (axis == 0)
            {
                // Splits at the truncated midpoint. A 64 by 64 area with minSize 33 becomes two
                // halves of 32 by 64, each of those becomes two of 32 by 32, and each of those
                // becomes a lot of 22 by 22.
                var half = (int) (rect.width*0.5);
                var rect1 = new Rect(rect.x, rect.y, half, rect.height);
                var rect2 = new Rect(rect.x + half, rect.y, rect.width - half, rect.height);
                CreateLotsFromRoads(rect1);
                CreateLotsFromRoads(rect2);
            }
            else
            {
                if (axis != 1)
                    return;
                var half = (int) (rect.height*0.5);
                var rect1 = new Rect(rect.x, rect.y, rect.width, half);
                var rect2 = new Rect(rect.x, rect.y + half, rect.width, rect.height - half);
                CreateLotsFromRoads(rect1);
                CreateLotsFromRoads(rect2);
            }
        }
    }

    private void VisualizeLots()
    {
        for (var index = 0; index < lots.length; ++index)
        {
            var rect = (Rect) lots[index];
            CreateLineRenderer(rect);
        }
    }

    private void CreateLineRenderer(Rect rect)
    {
        // Five points close the outline by returning to the first corner, drawn 0.25 above the
        // ground.
        var corners = 4;
        var gameObject = new GameObject("rect");
        var lineRenderer = (LineRenderer) gameObject.AddComponent(typeof (LineRenderer));
        lineRenderer.SetVertexCount(corners + 1);
        lineRenderer.SetPosition(0, new Vector3(rect.x, 0.25f, rect.y));
        lineRenderer.SetPosition(1, new Vector3(rect.x + rect.width, 0.25f, rect.y));
        lineRenderer.SetPosition(2, new Vector3(rect.x + rect.width, 0.25f, rect.y + rect.height));
        lineRenderer.SetPosition(3, new Vector3(rect.x, 0.25f, rect.y + rect.height));
        lineRenderer.SetPosition(4, new Vector3(rect.x, 0.25f, rect.y));
        // A scene object named Temporary Objects must exist to hold the outlines.
        lineRenderer.transform.parent = GameObject.Find("Temporary Objects").transform;
    }
}
