/*
 * Turns a mouse or touch drag into one of eight board steps and passes it to PlayManager. A press
 * records the start position. While the button is held, once the pointer is at least pixelDist
 * pixels from that start, GetDirection picks the nearest compass direction and the matching step
 * is previewed through DrawPossibleMove every frame. Release commits any nonzero step with
 * DirectionalMove and clears the preview; IntPair carries the step as x and y, each in -1..1.
 */
using UnityEngine;

public class DirectionInput : MonoBehaviour
{
    public IntPair possibleMove;
    PlayManager gameController;
    public Vector3 mousePosition;

    /// <summary>
    /// Drag threshold in centimetres; Start converts it into pixelDist, so the inspector value of
    /// pixelDist is overwritten.
    /// </summary>
    [SerializeField] public float distCm = 3f;
    public float pixelDist = 50f;

    /// <summary>
    /// The first instance to wake is kept; any later one destroys its own GameObject.
    /// </summary>
    public static DirectionInput instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        gameController = PlayManager.Instance;

        // Screen.dpi is 0 when the platform cannot report it, so 90 is assumed; with the default 3
        // cm that gives 90 / 2.54 * 3 ≈ 106 pixels.
        float dpi = Screen.dpi == 0 ? 90f : Screen.dpi;
        pixelDist = (dpi / 2.54f) * distCm;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) // mousedown
        {
            mousePosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(0)) // held
        {
            Vector3 newPosition = Input.mousePosition;
            // Reset every held frame, so a drag that falls back under the threshold previews and
            // commits no move.
            possibleMove = new IntPair(0,0);
            // Distance is measured from the press point, not from the previous frame, so the
            // chosen direction can change while the button is held.
            if (Vector3.Distance(mousePosition, newPosition) >= pixelDist)
            {
                int direction = GetDirection(newPosition);
                switch (direction)
                {
                    case 0: // up
                        possibleMove = new IntPair(0, 1);
                        break;
                    case 1: // right-up
                        possibleMove = new IntPair(1, 1);
                        break;
                    case 2: // right
                        possibleMove = new IntPair(1, 0);
                        break;

                    case 3: // right-down
                        possibleMove = new IntPair(1, - 1);
                        break;
                    case 4: // down
                        possibleMove = new IntPair(0, - 1);
                        break;

                    case 5: // left-down
                        possibleMove = new IntPair(- 1, - 1);
                        break;
                    case 6: // left
                        possibleMove = new IntPair(- 1, 0);
                        break;
                    case 7: // left-up
                        possibleMove = new IntPair(- 1, 1);
                        break;

                    default:
                        break;
                }
            }
            gameController.DrawPossibleMove(possibleMove.x, possibleMove.y);
        }

        if (Input.GetMouseButtonUp(0)) // mouseup
        {
            // A drag shorter than pixelDist leaves (0,0) and sends no move.
            if (possibleMove.x != 0 || possibleMove.y != 0)
                gameController.DirectionalMove(possibleMove.x, possibleMove.y, false);

            possibleMove = new IntPair(0, 0);
            gameController.DrawPossibleMove(possibleMove.x, possibleMove.y);
        }
    }

    /// <summary>
    /// Normalises the drag and returns the index of the closest of eight unit vectors, numbered
    /// clockwise from up to match the switch in Update and Map.GetNeighbor; e.g. a drag of (30,10)
    /// normalises to about (0.95,0.32), which lies 0.32 from right and 0.46 from up-right, so the
    /// result is 2.
    /// </summary>
    int GetDirection(Vector3 newPosition)
    {
        Vector3 forward = (newPosition - mousePosition).normalized;

        Vector3 upright = new Vector3(1, 1, 0).normalized;
        Vector3 upleft = new Vector3(-1, 1, 0).normalized;

        Vector3 downright = new Vector3(1, -1, 0).normalized;
        Vector3 downleft = new Vector3(-1, -1, 0).normalized;

        float distUp = Vector3.Distance(forward, Vector3.up);
        float distUpRight = Vector3.Distance(forward, upright);
        float distRight = Vector3.Distance(forward, Vector3.right);

        float distRightDown = Vector3.Distance(forward, downright);        
        float distDown = Vector3.Distance(forward, Vector3.down);

        float distDownLeft = Vector3.Distance(forward, downleft);
        float distLeft = Vector3.Distance(forward, Vector3.left);

        float distUpLeft = Vector3.Distance(forward, upleft);

        float[] distances = new float[8];
        distances[0] = distUp;
        distances[1] = distUpRight;
        distances[2] = distRight;

        distances[3] = distRightDown;
        distances[4] = distDown;

        distances[5] = distDownLeft;
        distances[6] = distLeft;
        distances[7] = distUpLeft;

        int minimum = 0;
        // The strict comparison keeps the lower index on a tie.
        for (int i = 1; i < 8; i++)
        {
            if (distances[i] < distances[minimum])
                minimum = i;
        }

        return minimum;
    }

}

[System.Serializable]
public class IntPair
{
    public int x;
    public int y;

    public IntPair (int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
