/*
 * Inspector attribute holding a minimum and maximum for a property drawer.
 */
using UnityEngine;

public class ReadOnlyRangeAttribute : PropertyAttribute
{
    public float min;
    public float max;
    
    public ReadOnlyRangeAttribute ( float min , float max )
    {
        this.min = min;
        this.max = max;
    }
}
