/* HOW THIS WORKS
 This will create lots of building areas suitable for a city block
 The center of the terrain is passed in and the lots are created.
 An array of lots is returned
 Lots can be any size randomly created according to the paramaters set in the constants.
 */


using UnityEngine;

/// <summary>
/// Recursively halves the terrain square into building lots.
/// </summary>
public static class LotCreator {
    [System.NonSerialized]
    private static int TERRAIN_SIZE = 256; // The final size in CUs
    
    [System.NonSerialized]
    private static int MIN_SIDE_LENGTH = 25; // This is the minimum width or height of a building lot
    [System.NonSerialized]
    private static int MAX_SIDE_LENGTH = 60; // This is the maximum width or height of a building lot
    
    [System.NonSerialized]
    private static int SMALL_BUILDING_RADIUS = 40; // This is an area where you want really small buildings
    [System.NonSerialized]
    private static int SMALL_MIN_SIDE_LENGTH = 15; // This is the minimum for one of these buildings
    
    
    public static UnityScript.Lang.Array CreateLots(Vector3 TerrainCenter) {
        UnityScript.Lang.Array bldgLots = new UnityScript.Lang.Array();
        
        // One-unit margin: 256 centred at 0 gives a 254-wide square from -127 to 127.
        bldgLots = SplitLot(new Rect(TerrainCenter.x - TERRAIN_SIZE * 0.5f + 1, TerrainCenter.z - TERRAIN_SIZE * 0.5f + 1, (TERRAIN_SIZE - 2), (TERRAIN_SIZE -2)));
        
        return bldgLots;
    }
    
    private static UnityScript.Lang.Array SplitLot(Rect rect) {
        UnityScript.Lang.Array bldgLots = new UnityScript.Lang.Array();
        
        // The lot's corner, measured from the world origin, decides "near the centre". There, lots
        // keep splitting until a side reaches SMALL_MIN_SIDE_LENGTH, giving smaller buildings.
        if (Mathf.Abs(rect.x) >= SMALL_BUILDING_RADIUS || Mathf.Abs(rect.y) >= SMALL_BUILDING_RADIUS || rect.width <= SMALL_MIN_SIDE_LENGTH || rect.height <= SMALL_MIN_SIDE_LENGTH) {
            // Stop when a side is at most 25, or on a coin flip when both sides are under 60.
            if (rect.width <= MIN_SIDE_LENGTH || rect.height <= MIN_SIDE_LENGTH || (rect.width < MAX_SIDE_LENGTH && rect.height < MAX_SIDE_LENGTH && Random.Range(0,2) == 0)) {

                // Only width and height shrink, leaving a 5-unit gap on the far sides between
                // neighbours.
                rect.width -= 5;
                rect.height -= 5;
                // A lot is kept with chance 4/5, or 2/3 if a side is under 10; otherwise that spot
                // stays empty.
                int rand = Random.Range(0,5);

                if (rect.width < 10 || rect.height < 10) {
                    rand = Random.Range(0,3);
                }
                if (rand != 0) bldgLots.Add(rect);

                return bldgLots;
            }
        }
        
        int splitwhich = Random.Range(0,2);
        // The longer side is split; the coin flip only decides square lots.
        if (rect.height > rect.width) splitwhich = 0;
        else if (rect.width > rect.height) splitwhich = 1;
        
        Rect rect1 = default(Rect);
        Rect rect2 = default(Rect);
        
        switch (splitwhich) {
            case 0:
                // The first half is rounded and the second takes the rest: 127 gives 64 and 63.
                float l0 = Mathf.Round(rect.height * 0.5f);
                rect1 = new Rect(rect.x, rect.y, rect.width, l0);
                rect2 = new Rect(rect.x, rect.y + l0, rect.width, rect.height - l0);
                break;
            case 1:
                float l1 = Mathf.Round(rect.width * 0.5f);
                rect1 = new Rect(rect.x, rect.y, l1, rect.height);
                rect2 = new Rect(rect.x + l1, rect.y, rect.width - l1, rect.height);

                break;
        }
        
        UnityScript.Lang.Array LotsSplitA = SplitLot(rect1);
        UnityScript.Lang.Array LotsSplitB = SplitLot(rect2);
        
        bldgLots = LotsSplitA.Concat(LotsSplitB);
        
        return bldgLots;
    }
}
