using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LotMaker : MonoBehaviour
{
    private UnityScript.Lang.Array lots;

    public void Start()
    {
        lots = new UnityScript.Lang.Array();
    }

    public virtual UnityScript.Lang.Array CreateLotsOnTerrain(Terrain terrain)
    {
        this.lots = new UnityScript.Lang.Array();
        var num1 = terrain.transform.position.x;
        var num2 = terrain.transform.position.z;
        var width = terrain.terrainData.size.x;
        var height = terrain.terrainData.size.z;
        CreateLotsFromRoads(new Rect(num1, num2, width, height));
        return lots;
    }

    private void CreateLotsOnRect(Rect rect)
    {
        var num1 = 30f;
        if (rect.width < num1 || rect.height < num1)
        {
            rect.width = rect.width - 4f;
            rect.height = rect.height - 4f;
            lots.Add(rect);
        }
        else
        {
            var num2 = UnityEngine.Random.Range(0, 2);
            if (rect.width > rect.height)
                num2 = 0;
            else if (rect.height > rect.width)
                num2 = 1;
            var num3 = 5;
            if (num2 == 0)
            {
                var num4 = (int) (rect.width*0.5);
                var num5 = UnityEngine.Random.Range(num4 - num3, num4 + num3);
                var rect1 = new Rect(rect.x, rect.y, num5, rect.height);
                var rect2 = new Rect(rect.x + num5, rect.y, rect.width - num5, rect.height);
                CreateLotsOnRect(rect1);
                CreateLotsOnRect(rect2);
            }
            else
            {
                if (num2 != 1)
                    return;
                var num4 = (int) (rect.height*0.5);
                var num5 = UnityEngine.Random.Range(num4 - num3, num4 + num3);
                var rect1 = new Rect(rect.x, rect.y, rect.width, num5);
                var rect2 = new Rect(rect.x, rect.y + num5, rect.width, rect.height - num5);
                CreateLotsOnRect(rect1);
                CreateLotsOnRect(rect2);
            }
        }
    }

    private void CreateLotsFromRoads(Rect rect)
    {
        var num1 = 10;
        var num2 = 33;
        var num3 = 5;
        if (Mathf.Abs(rect.x) < 30.0 || Mathf.Abs(rect.y) < 30.0)
            num2 = 20;
        if (rect.width < num2 || rect.height < num2)
        {
            rect.width = rect.width - num1;
            rect.height = rect.height - num1;
            if (rect.width < num3 || rect.height < num3)
                return;
            lots.Add(rect);
        }
        else
        {
            var num4 = UnityEngine.Random.Range(0, 2);
            if (rect.width > rect.height)
                num4 = 0;
            else if (rect.height > rect.width)
                num4 = 1;
            if (num4 == 0)
            {
                var num5 = (int) (rect.width*0.5);
                var rect1 = new Rect(rect.x, rect.y, num5, rect.height);
                var rect2 = new Rect(rect.x + num5, rect.y, rect.width - num5, rect.height);
                CreateLotsFromRoads(rect1);
                CreateLotsFromRoads(rect2);
            }
            else
            {
                if (num4 != 1)
                    return;
                var num5 = (int) (rect.height*0.5);
                var rect1 = new Rect(rect.x, rect.y, rect.width, num5);
                var rect2 = new Rect(rect.x, rect.y + num5, rect.width, rect.height - num5);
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
        var num = 4;
        var gameObject = new GameObject("rect");
        var lineRenderer = (LineRenderer) gameObject.AddComponent(typeof (LineRenderer));
        lineRenderer.SetVertexCount(num + 1);
        lineRenderer.SetPosition(0, new Vector3(rect.x, 0.25f, rect.y));
        lineRenderer.SetPosition(1, new Vector3(rect.x + rect.width, 0.25f, rect.y));
        lineRenderer.SetPosition(2, new Vector3(rect.x + rect.width, 0.25f, rect.y + rect.height));
        lineRenderer.SetPosition(3, new Vector3(rect.x, 0.25f, rect.y + rect.height));
        lineRenderer.SetPosition(4, new Vector3(rect.x, 0.25f, rect.y));
        lineRenderer.transform.parent = GameObject.Find("Temporary Objects").transform;
    }
}
