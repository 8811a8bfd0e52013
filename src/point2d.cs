/*
 * Integer grid point whose AbsDif returns Manhattan distance, e.g. (2,3) to (5,1) is 5.
 */
using UnityEngine;

public class Point2d{
    public int x, y;
    public Point2d(int _x, int _y){
        x = _x;
        y = _y;
    }

    public int AbsDif(int x, int y){
        return (Mathf.Abs(this.x - x) + Mathf.Abs(this.y - y));
    }
}
