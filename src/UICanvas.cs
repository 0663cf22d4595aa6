/*
 * Keeps one static canvas instance, puts a home view at the bottom of its subview stack on start,
 * and pushes later views on top of it. Each frame it also eases three background layers toward
 * offsets set by the device's tilt, unless a bool raised on event 1000 has turned that off. The
 * listener is added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class UICanvas : UIView
{
	private static UICanvas instance;
    private HomeView rootView;
    private AnimBgView animBgView;
    Transform BgMoveOne, BgMoveThree, BgMoveTwo;
    bool isMove = true;
    void Awake()
    {
        base.Awake();
        // Set in Awake, so Instance already returns this canvas to any Start that runs after it.
        instance = this;
    }
	// Use this for initialization
	void Start () {
        InitRootView();
        InitBg();
        EventCenter.StartListening<bool>(1000, DynamicBG);
    }

    // Update is called once per frame
    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            Escape();
            Debug.Log(this.subviews[0].name);
        }

        if (isMove)
        {
            // With acceleration x 0.5 and y 0, the target is (-80, 208, 0); at 60 fps each frame
            // covers about 5% of the gap. Layer three scales by 200 at twice the rate, so it moves
            // farther and faster.
            BgMoveOne.localPosition = Vector3.Lerp(BgMoveOne.localPosition, new Vector3(-UnityEngine.Input.acceleration.x * 160, 208 - UnityEngine.Input.acceleration.y * 160, 0), Time.deltaTime * 3);
            BgMoveThree.localPosition = Vector3.Lerp(BgMoveThree.localPosition, new Vector3(-UnityEngine.Input.acceleration.x * 200, 208 - UnityEngine.Input.acceleration.y * 200, 0), Time.deltaTime * 6);
            BgMoveTwo.localPosition = Vector3.Lerp(BgMoveTwo.localPosition, new Vector3(-UnityEngine.Input.acceleration.x * 160, -416 - UnityEngine.Input.acceleration.y * 160, 0), Time.deltaTime * 3);
        }
    }
    
    void InitRootView()
    {
        rootView = UIView.Create<HomeView>();
        AddSubview(rootView);

        ScoreGuideUtils.ShowScoreDialog(transform);
    }

    public static UICanvas Instance { get { return instance; } }
    public void ReturnToRoot()
    {
        // A view with a transition leaves subviews only when its hide ends, so each view above the
        // root is asked once to leave, from the top down, and then the root is shown again.
        for (int i = subviews.Count - 1; i > 0; i--)
        {
            subviews[i].RemoveFromSuperview();
        }
        subviews[0].Show(null);
    }

    /// <summary>
    /// Creates a view and adds it on top of the stack, returning it so the caller can set it up.
    /// </summary>
    public T GotoView<T>() where T : UIView
    {
        T uiView = UIView.Create<T>();
        AddSubview(uiView);
        return uiView;
    }



    public void DestroyView(UIView uiview)
    {

        RemoveSubview(uiview);
    }

    void InitBg()
    {
        // Update moves these layers each frame, so they must be found before the first Update.
        BgMoveOne = UnityHelper.FindTheChildNode(gameObject, "BG/MOVE1");
        BgMoveTwo = UnityHelper.FindTheChildNode(gameObject, "BG/MOVE2");
        BgMoveThree = UnityHelper.FindTheChildNode(gameObject, "BG/MOVE3");
    }

    public void DynamicBG(bool IsMove)
    {
        // Receives the bool raised on event 1000; false leaves the layers where they are.
        isMove = IsMove;
    }

    void OnDestroy()
    {
        // Pairs with the listener added in Start, so event 1000 stops calling this canvas after it
        // is destroyed.
        EventCenter.StopListening<bool>(1000, DynamicBG);
    }
}
