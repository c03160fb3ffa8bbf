/*
 * Holds a colour as hue in degrees, saturation, value and alpha. The Color constructor converts
 * RGB to HSV, and ToColor rebuilds RGB from the hue's 60-degree sector. Black and greys store h as
 * -1, a marker that ToColor ignores because their s is 0.
 */
using UnityEngine;

public class ColorHSV {
    public float h;   //hue (0-360)
    public float s;   //saturation (0-1)
    public float v;   //value (0-1)   
    public float a;

    public ColorHSV(float h, float s, float v)
    {
        this.h = h;
		this.s = s;
		this.v = v;
		this.a = 1f;
    }
    public ColorHSV(float h, float s, float v, float a)
    {
        this.h = h;
		this.s = s;
		this.v = v;
		this.a = a;
    }

    /// <summary>
    /// This constructor never reads color.a, so a keeps its default of 0.
    /// </summary>
    public ColorHSV(Color color)
    {
        float _min = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
        float _max = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
        float _delta = _max - _min;

        v = _max;              // v
        if (!Mathf.Approximately(_max, 0))
            s = _delta / _max;       // s
        else
        {
            // r = g = b = 0        // s = 0, h is undefined
            s = 0;
            // For black, v and s are 0 and -1 marks the hue as undefined.
            h = -1;
            return;
        }

        // Greys have equal channels, so delta is zero and a hue division would be meaningless.
        if (Mathf.Approximately(_min, _max))
        {
            v = _max;
            s = 0;
            h = -1;
            return;
        }
        else if (color.r == _max)
            h = (color.g - color.b) / _delta;    // between yellow & magenta
        else if (color.g == _max)
            h = 2 + (color.b - color.r) / _delta;    // between cyan & yellow
        else
            h = 4 + (color.r - color.g) / _delta;    // between magenta & cyan
        // For example, (1, 0.5, 0) gives (0.5 - 0) / 1 = 0.5, so 30 degrees. (1, 0, 0.5) gives
        // -0.5, so -30, which wraps to 330.
        h *= 60;               // degrees
        if (h < 0)
            h += 360;
    }

    public Color ToColor()
    {
        // Only an exact zero saturation takes the grey path, which puts v in every channel.
        if (s == 0)
            return new Color(v, v, v, a);
        else
        {
            float _hue = h / 60f;
            // The sector index is 0 to 5, and index 5 falls to the default case. For h = 30, s = 1
            // and v = 1, _hue is 0.5, so case 0 applies with _mod 0.5, giving r = 1, g = 0.5 and b
            // = 0.
            int _index = (int)Mathf.Floor(_hue);
            float _mod = _hue - _index;

            float _max = v;
            float _min = v * (1f - s);
            // As _mod goes from 0 to 1, _mid1 falls from v to _min for the odd sectors, while
            // _mid2 rises from _min to v for the even ones.
            float _mid1 = v * (1f - (s * _mod));
            float _mid2 = v * (1f - (s * (1f - _mod)));

            Color _color = new Color(0, 0, 0);
            _color.a = a;
            switch (_index)
            {
                case 0:
                    _color.r = _max;
                    _color.g = _mid2;
                    _color.b = _min;
                    break;
                case 1:
                    _color.r = _mid1;
                    _color.g = _max;
                    _color.b = _min;
                    break;
                case 2:
                    _color.r = _min;
                    _color.g = _max;
                    _color.b = _mid2;
                    break;
                case 3:
                    _color.r = _min;
                    _color.g = _mid1;
                    _color.b = _max;
                    break;
                case 4:
                    _color.r = _mid2;
                    _color.g = _min;
                    _color.b = _max;
                    break;
                default:
                    _color.r = _max;
                    _color.g = _min;
                    _color.b = _mid1;
                    break;
            }
            return _color;
        }
    }

    public override string ToString()
    {
        return string.Format("h: {0:0.00}, s: {1:0.00}, v: {2:0.00}, a: {3:0.00}", h, s, v, a);
    }
}
