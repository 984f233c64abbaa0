/*
 * Lets a UI element take pointer input only where its sprite is not fully transparent. The event
 * system calls IsRaycastLocationValid for each hit test. The point is mapped into the sprite's
 * texture pixels according to the Image type, and the alpha of that pixel decides the hit. The
 * texture must be readable, or the filter removes itself on the first test.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class CustomShapeButton : MonoBehaviour, ICanvasRaycastFilter
{
    private Image _image;
    private Sprite _sprite;

    void Start()
    {
        _image = GetComponent<Image>();
    }
    
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // The sprite is read again on each call, so a swapped sprite is tested against its own
        // texture.
        _sprite = _image.sprite;
        
        RectTransform rt = (RectTransform)this.transform;
        Vector2 point;

        /*
        * Вычислить позицию нажатия внутри прямоугольника текущего рект трансфома.
        * Потом скорректировать это значение относительно опорной точки рект трансформа
        */
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, sp, eventCamera, out point);

        /*
        * Как это работает:
        * Допустим, нам известна ширина и высота кнопки. Ширина = 300, высота = 100.
        * Опорная точка кнопки = 0.5, 0.5 В таком случае, координата нажатия x и y будут заключены в диапазоне 
        * x = от -150 до 150, y = от -50 до 50.
        */
        Vector2 pt = new Vector2(point.x + rt.pivot.x * rt.rect.width, point.y + rt.pivot.y * rt.rect.height);

        // textureRect places the sprite inside its texture, so tr.x and tr.y offset every pixel
        // computed below.
        Rect tr = _sprite.textureRect;
        Rect rr = rt.rect;

        int x = 0;
        int y = 0;

        switch (_image.type)
        {
            // Sliced images keep the borders (left x, bottom y, right z, top w) at one texture
            // pixel per UI unit and stretch only the middle. Example: a 300-wide rect over a
            // 100-pixel texture with borders of 20 and 20 puts pt.x 150 in the middle, which maps
            // to tr.x + 20 + 130 / 260 * 60 = tr.x + 50.
            case Image.Type.Sliced:
                Vector4 b = _sprite.border;

                if (pt.x < b.x)
                {
                    x = Mathf.FloorToInt(tr.x + pt.x);
                }
                else if (pt.x > rr.width - b.z)
                {
                    // The right border is counted back from the texture's right edge by the
                    // point's distance to the rect's right edge.
                    x = Mathf.FloorToInt(tr.x + tr.width - (rr.width - pt.x));
                }
                else
                {
                    x = Mathf.FloorToInt(tr.x + b.x + (pt.x - b.x) / (rr.width - b.x - b.z) * (tr.width - b.x - b.z));
                }

                if (pt.y < b.y)
                {
                    y = Mathf.FloorToInt(tr.y + pt.y);
                }
                else if (pt.y > rr.height - b.w)
                {
                    y = Mathf.FloorToInt(tr.y + tr.height - (rr.height - pt.y));
                }
                else
                {
                    y = Mathf.FloorToInt(tr.y + b.y + (pt.y - b.y) / (rr.height - b.y - b.w) * (tr.height - b.y - b.w));
                }
                break;

            // Simple and all other types scale the whole texture rect in proportion, so pt.x 150
            // in a 300-wide rect over 100 pixels gives tr.x + 50.
            case Image.Type.Simple:
            default:
                x = Mathf.FloorToInt(tr.x + tr.width * pt.x / rr.width);
                y = Mathf.FloorToInt(tr.y + tr.height * pt.y / rr.height);
                break;
        }

        try
        {
            // GetPixel throws UnityException when the texture is not readable.
            Color color = _sprite.texture.GetPixel(x, y);
            return color.a > 0;
        }
        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            // Removing this component turns the alpha test off for later hits, and this hit is
            // rejected.
            Destroy(this);
            return false;
        }
    }
} 
