/*
 * Inspector attribute carrying a slider range and a label text for a property drawer to read.
 */
using UnityEngine;

public class CustomLabelRangeAttribute : PropertyAttribute
{
    public float min;
    public float max;
    public string labeltext;
    
    public CustomLabelRangeAttribute ( float min , float max , string labeltext )
    {
        this.min = min;
        this.max = max;
        this.labeltext = labeltext;
    }
}
