/*
 * Builds a polyline at startup from the children of "Points". For each pair of consecutive points
 * it clones the "Image" template under "Images", stretches it to their distance and rotates it to
 * their direction. It also clones the "Dot" template under "Dots" at every point except the first.
 * Fewer than two points draws nothing.
 */
using UnityEngine;

namespace BrareVo.Pokemon
{
    public class PokemonLine : MonoBehaviour
    {
        void Start()
        {
            GameObject goDot = transform.Find("Dot").gameObject;
            GameObject goImage = transform.Find("Image").gameObject;

            Transform trPoints = transform.Find("Points");
            Transform trImages = transform.Find("Images");
            Transform trDots = transform.Find("Dots");

            if (trPoints.childCount < 2)
                return;

            for (int i = 0; i < trPoints.childCount - 1; i++)
            {
                var posCur = trPoints.GetChild(i).GetComponent<RectTransform>().anchoredPosition;
                var posNext = trPoints.GetChild(i + 1).GetComponent<RectTransform>().anchoredPosition;

                //ham tinh goc theo vector
                Vector2 direction = posNext - posCur;
                // Atan2 gives the segment's direction; going from (0,0) to (10,10) yields 45
                // degrees, and to (-10,0) yields 180.
                float angleRad = Mathf.Atan2(direction.y, direction.x);
                float angleDeg = angleRad * Mathf.Rad2Deg;

                // Ham tinh khoang cach giua 2 diem
                float distance = Vector2.Distance(posCur, posNext);

                // Each segment sits at posCur and is rotated about its pivot, so it ends at
                // posNext only if the template's pivot is at its left edge. Rotate also adds to
                // any rotation the template already has.
                GameObject goSegment = GameObject.Instantiate(goImage, trImages);
                goSegment.SetActive(true);
                var rect_image = goSegment.GetComponent<RectTransform>();
                var sizeDelta = rect_image.sizeDelta;
                sizeDelta.x = distance;
                rect_image.sizeDelta = sizeDelta;
                rect_image.transform.Rotate(new Vector3(0, 0, angleDeg));
                rect_image.anchoredPosition = posCur;

                #region// chấm điểm avatar cuối các đường
                // Interior points get a dot here and the last iteration adds one at the final
                // point. With three points, dots go at points 1 and 2 but not at point 0.
                if (i > 0)
                {
                    GameObject go_Dot = GameObject.Instantiate(goDot, trDots);
                    go_Dot.SetActive(true);
                    go_Dot.GetComponent<RectTransform>().anchoredPosition = posCur;
                }
                if (i == trPoints.childCount - 2)
                {
                    GameObject goDotEnd = GameObject.Instantiate(goDot, trDots);
                    goDotEnd.SetActive(true);
                    goDotEnd.GetComponent<RectTransform>().anchoredPosition = posNext;

                }
                #endregion
            }
        }
    }
}
