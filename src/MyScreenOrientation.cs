/*
 * Keeps one shared, lazily created record of screen orientation: two flags starting as portrait,
 * plus a settable orientation value.
 */
using UnityEngine;

public class MyScreenOrientation
{
    public bool landscape = false;
    public bool portrait = true;

    /// <summary>
    /// The private constructor makes Instance the only way to get an object.
    /// </summary>
    private MyScreenOrientation() { }

    private static MyScreenOrientation instance = null;
    public CScreenOrientation Orientation { get; set; } 
    public static MyScreenOrientation Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MyScreenOrientation();
                
            }
            return instance;
        }
    }
}
