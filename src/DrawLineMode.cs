/*
 * Runs the draw-a-line level. The player drags a path while a physics sphere (DrawRigItem) chases
 * the cursor, and its sampled positions become a LineRenderer plus one box collider per segment.
 * Releasing the button enables those colliders, spends energy and, unless manual control was
 * requested, starts the car; from then on, drawing is blocked until Restart. If the car has been
 * started but the level has not ended within six seconds, the level restarts itself. Restart
 * resets the car, destroys every drawn line, restarts each trigger and runs the registered restart
 * callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;

public class DrawLineMode : BaseGameMode
{
    public Material line;
    private Color lineColor = Color.white;
    /// <summary>
    /// Minimum distance between sampled points; smaller moves of the sphere add no point.
    /// </summary>
    private float distance = 0.03f;
    public bool gravity;
    public float mass = 10;
    public float flagStrength = 10;
    public List<TriggerItem> triggerList = new List<TriggerItem>();
    public Transform trans;
    public ParticleSystem particleWin;
    public CarItem carItem;
    public float dragSpeed = 10;
    /// <summary>
    /// Added to the cursor's screen y before it is projected into the world.
    /// </summary>
    private float offset;

    public Animator aniCustomer;
    public CinemachineVirtualCamera camera1;
    public CinemachineVirtualCamera camera2;
    public CinemachineVirtualCamera camera3;
    public CarAniItem carAni;

    //全部line
    List<GameObject> lineList = new List<GameObject>();

    List<Vector3> pointList = new List<Vector3>();

    private DrawRigItem drawItem;
    private GameObject currentLine;
    private LineRenderer currentLineRenderer;
    private Vector3 lastPos;
    private Vector3 curPos;
    private Vector3 lastTouchPos;
    /// <summary>
    /// True when the press landed on a collider. Drawing then waits until the cursor leaves
    /// colliders, and the sphere snaps to the cursor at that moment.
    /// </summary>
    private bool isTounchOnTrigger;
    /// <summary>
    /// Counts restarts toward the full-screen ad interval.
    /// </summary>
    private int restartTimes;
    private bool canTouch = true;
    //车是否移动中
    public bool carMoving { get; private set; }
    //等待时间
    private float waitTime;
    private const float failTime = 6;
    /// <summary>
    /// Set by OnControlCarManual. Once set, releasing a line no longer starts the car; it starts
    /// only when OnMoveCar is called.
    /// </summary>
    private bool manualCar;
    private bool isEnd;
    private EnergyController energyController;

    public static DrawLineMode Instance { get; private set; }


    private void Awake()
    {
        Instance = this;
    }

    protected override void OnInit()
    {
        base.OnInit();
        Camera main = Camera.main;
        if (main)
        {
            main.gameObject.AddComponent<CameraAdjust>();
        }
      

        carItem.OnStart(this);
        carAni.OnStart(this);
        UIManager.GetInstance().ShowUI("UIPanelShare", null);
        //新建目标点并加物理
        GameObject go = new GameObject("DrawTarget");
        go.transform.localScale = Vector3.one * 0.1f;
        go.AddComponent<SphereCollider>();
        go.AddComponent<Rigidbody>();
        drawItem = go.AddComponent<DrawRigItem>();
        // OnStart fetches the Rigidbody and SphereCollider added just above, so it must come after
        // them.
        drawItem.OnStart();

        if (GameManager.Instance)
        {
            // Stays null without a GameManager, in which case Update skips both the energy check
            // and the energy cost.
            energyController = GameManager.Instance.GetController(ControllerType.Energy) as EnergyController;
        }
        FinishInit();

    }

    protected override void OnStart()
    {
        base.OnStart();
        foreach (var item in triggerList)
        {
            if (item)
            {
                item.Onstart();
            }
        }

        AdjustFiledOfView();

        // The intro camera switch runs 0.5 s after start, once the fields of view have been
        // scaled.
        Invoke("CameraOnStartAni", 0.5f);
    }

    private void AdjustFiledOfView()
    {
        camera1.m_Lens.FieldOfView = CameraAdjust.GetFieldScale(camera1.m_Lens.FieldOfView);
        camera2.m_Lens.FieldOfView = CameraAdjust.GetFieldScale(camera2.m_Lens.FieldOfView);
        camera3.m_Lens.FieldOfView = CameraAdjust.GetFieldScale(camera3.m_Lens.FieldOfView);

        CameraAni ani = camera2.GetComponent<CameraAni>();
        ani.startField = CameraAdjust.GetFieldScale(ani.startField);
        ani.endField = CameraAdjust.GetFieldScale(ani.endField);
        CameraAni ani2 = camera3.GetComponent<CameraAni>();
        ani2.startField = CameraAdjust.GetFieldScale(ani2.startField);
        ani2.endField = CameraAdjust.GetFieldScale(ani2.endField);
    }

    //开始时退后到某一镜头
    private void CameraOnStartAni()
    {
        camera1.gameObject.SetActive(false);
        camera2.gameObject.SetActive(true);
        camera3.gameObject.SetActive(false);
        camera2.GetComponent<CameraAni>().PlayAni();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && !GameManager.IsPointOnUI() && !carMoving)
        {
            if (energyController != null)
            {
                // When energy is short, this shows the energy panel and clears canTouch, which
                // makes the drag and release branches return early; no new line is created.
                if (!energyController.CheckEnergyEnough())
                {
                    var mainUI = UIManager.GetInstance().GetUI("UIPanelMain") as UIPanelMain;
                    mainUI.Show_InfinityHp();
                    canTouch = false;
                    return;
                }
                else
                {
                    canTouch = true;
                }


            }
            pointList.Clear();
            CreateLine();
            //记录点击时位置，避免出现move时位置突变
            lastTouchPos = Input.mousePosition;
            // The anchor's screen position is used only for its z, so the cursor is projected onto
            // the plane at trans's distance from the camera.
            Vector3 charPos = Camera.main.WorldToScreenPoint(trans.position);
            Vector3 cubePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y + offset, charPos.z));

            Ray clickToScene = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;
            Physics.Raycast(clickToScene, out raycastHit);
            // A press on empty space places the sphere at the cursor at once; a press on a
            // collider leaves the sphere in place and defers drawing.
            if (raycastHit.collider == null)
            {
                curPos = cubePos;
                //先给lastPos初始赋值，避免出现在线条第一段被赋值后线条拐弯的情况
                lastPos = curPos;
                drawItem.SetPos(curPos);
                isTounchOnTrigger = false;
            }
            else
            {
                isTounchOnTrigger = true;
            }

        }
        else if (Input.GetMouseButton(0) && !carMoving)
        {
            //比如从button开始绘制，赋值时他是在GameManager层被重置的
            if (currentLine == null)
            {
                // currentLine is null after Restart's ClearAll, so a drag still held from before
                // then draws nothing.
                return;
            }
            if (!canTouch)
            {
                return;
            }
            Vector3 charPos = Camera.main.WorldToScreenPoint(trans.position);
            Vector3 cubePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y + offset, charPos.z));

            Ray clickToScene = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;
            Physics.Raycast(clickToScene, out raycastHit);
            if (raycastHit.collider != null)
            {
                //从button开始绘制
                if (isTounchOnTrigger)
                {
                    return;
                }
            }
            else
            {
                lastTouchPos = Input.mousePosition;
                if (isTounchOnTrigger)
                {
                    isTounchOnTrigger = false;
                    drawItem.SetPos(cubePos);
                }
            }

            // The sphere moves by physics in FixedUpdate, so curPos is where it actually got to,
            // possibly stopped by colliders, rounded to 0.01 by GetPos.
            drawItem.OnMove(cubePos);
            curPos = drawItem.GetPos();

            // Example: with distance 0.03, a move from (0,1,2) to (0,1,2.02) adds nothing and
            // keeps lastPos, while (0,1,2.04) is sampled. Rounded positions make exact repeats
            // common, and Contains rejects them.
            if (Vector3.Distance(lastPos, curPos) >= distance)
            {
                if (!pointList.Contains(curPos))
                {
                    //add point to line in the space 
                    pointList.Add(curPos);
                    //set current line‘s position count
                    currentLineRenderer.positionCount = pointList.Count;
                    //set line‘s position 
                    currentLineRenderer.SetPosition(pointList.Count - 1, pointList.Last());
                    // Each new segment gets a child collider centered between its two points,
                    // sized 2 by 0.1 by the segment length. Example: (0,0,0) to (0,0.3,0.4) gives
                    // center (0,0.15,0.2) and length 0.5.
                    if (pointList.Count >= 2)
                    {
                        Vector3 start = pointList[pointList.Count - 2];
                        Vector3 end = pointList[pointList.Count - 1];

                        //创建线段的碰撞体
                        GameObject pointObj = new GameObject("LinePoint");
                        pointObj.transform.parent = currentLine.transform;
                        pointObj.transform.position = (start + end) / 2;
                        // When the segment runs toward lower z, its direction is negated so
                        // forward has positive z. The next line then zeroes the yaw, leaving only
                        // x and z rotation.
                        if (end.z < start.z)
                        {
                            pointObj.transform.forward = (end - start).normalized * -1;
                        }
                        else
                        {
                            pointObj.transform.forward = (end - start).normalized;
                        }
                        BoxCollider collider = pointObj.AddComponent<BoxCollider>();
                        pointObj.transform.localEulerAngles = new Vector3(pointObj.transform.localEulerAngles.x, 0, pointObj.transform.localEulerAngles.z);
                        collider.size = new Vector3(2f, 0.1f, (end - start).magnitude);
                        // Segment colliders stay disabled while drawing and are all enabled
                        // together on release.
                        collider.enabled = false;

                    }
                }
                lastPos = curPos;
            }
        }
        else if (Input.GetMouseButtonUp(0) && !carMoving)
        {
            if (currentLine == null)
            {
                return;
            }
            if (!canTouch)
            {
                return;
            }
            // A line with no segment, such as a click without a drag, is destroyed and costs no
            // energy.
            if (currentLine.transform.childCount > 0)
            {
                for (int i = 0; i < currentLine.transform.childCount; i++)
                {
                    currentLine.transform.GetChild(i).GetComponent<Collider>().enabled = true;
                }
                lineList.Add(currentLine);
                if (energyController != null)
                {
                    energyController.CostEnergy();
                }


                if (gravity)
                {
                    // With gravity on, the finished line becomes one rigid body of mass `mass`
                    // that can fall, but can rotate only around x.
                    Rigidbody rig = currentLine.AddComponent<Rigidbody>();
                    rig.mass = this.mass;
                    rig.useGravity = true;
                    rig.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }

                if (!manualCar)
                {
                    OnMoveCar();
                }

                SetdrawAc();
                // The sphere becomes a kinematic trigger, so it stops colliding once drawing ends.
                drawItem.StopMove();
                if (UIManager.GetInstance() != null)
                {
                    var shareUI = UIManager.GetInstance().GetUI("UIPanelShare") as UIPanelShare;
                    if (shareUI !=null)
                    {
                        shareUI.OnScreenShoot();
                    }
                }
            }
            else
            {
                Destroy(currentLine);
            }
            isTounchOnTrigger = false;
        }

        //等待时间超过则重开
        if (carMoving&&!isEnd)
        {
            // Counts from OnMoveCar until EndGame sets isEnd; reaching failTime (6 s) restarts the
            // level, and Restart clears both the flags and the timer.
            waitTime += Time.deltaTime;
            if (waitTime >= failTime)
            {
                Restart();
            }
        }
    }

    public void OnMoveCar()
    {
        // carMoving is set at once so input stops, while the car's brakes release 0.1 s later in
        // MoveCar; a repeat call is ignored.
        if (carMoving)
        {
            return;
        }

        Invoke("MoveCar", 0.1f);
        carMoving = true;
        waitTime = 0;
    }

    System.Action drawAc;
    System.Action restartAc;
    private void SetdrawAc()
    {
        if (drawAc != null)
        {
            drawAc();
        }
    }

    public void OnControlCarManual()
    {
        manualCar = true;
    }

    public void RegisterDraw(System.Action ac)
    {
        // Callbacks are multicast: each registration adds to drawAc or restartAc and null is
        // ignored. drawAc runs after a line is kept, and restartAc runs at the end of Restart.
        if (ac != null)
        {
            drawAc += ac;
        }
    }
    public void RegisterRestart(System.Action ac)
    {
        if (ac != null)
        {
            restartAc += ac;
        }
    }

    #region Methods

    /// <summary>
    /// 射线碰撞
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    bool RaycastHit(Vector3 pos)
    {
        // True when the ray from the camera through this screen point hits any collider.
        RaycastHit hit;
        Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hit);

        //碰到碰撞器
        if (hit.collider != null)
        {
            return true;
        }

        return false;
    }
    void MoveCar()
    {
        carItem.OnMove();
        carMoving = true;
        waitTime = 0;
    }

    public override void Restart()
    {
        // The car resets first, then every drawn line is destroyed; currentLine becomes null, so a
        // held drag stops drawing.
        carItem.Restart();
        ClearAll();
        if (Config.BMSConfig != null)
        {
            restartTimes++;
            // Example: with FullAdRefreshCD at 3, the third restart shows a full-screen ad and the
            // count returns to 0.
            if (restartTimes >= Config.BMSConfig.FullAdRefreshCD)
            {
                restartTimes = 0;
                AdManager.Instance.ShowFullAd();
            }
        }

        for (int i = 0; i < triggerList.Count; i++)
        {
            if (triggerList[i])
            {
                triggerList[i].Restart();
            }
        }

        isEnd = false;
        carMoving = false;
        waitTime = 0;
        aniCustomer.SetBool("take", false);
        if (restartAc != null)
        {
            restartAc();
        }
    }

    void CreateLine()
    {
        // Width is 0.32 and shadows are off. Positions are in local space, and since the new
        // object sits at the origin, they match the world points sampled in Update.
        currentLine = new GameObject("Line");
        currentLineRenderer = currentLine.AddComponent<LineRenderer>();
        currentLineRenderer.material = line;
        currentLineRenderer.positionCount = 0;
        currentLineRenderer.startWidth = 0.32f;
        currentLineRenderer.endWidth = 0.32f;
        currentLineRenderer.startColor=Color.white;
        currentLineRenderer.endColor = lineColor;
        currentLineRenderer.useWorldSpace = false;
        currentLineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        currentLineRenderer.receiveShadows = false;
    }
    //清空操作
    void ClearAll()
    {
        foreach (GameObject go in lineList)
        {
            Destroy(go);
        }
        lineList.Clear();
        Destroy(currentLine);
        currentLine = null;
    }

    public void OnWin()
    {
        EndGame(true, 1.5f);
    }

    public void PlayCameraAni()
    {
        camera1.gameObject.SetActive(false);
        camera2.gameObject.SetActive(false);
        camera3.gameObject.SetActive(true);
        camera3.GetComponent<CameraAni>().PlayAni();
        // Switches to camera3 and hides the driven car.
        carItem.gameObject.SetActive(false);
    }

    public void StartPlayCarAni()
    {
        carAni.gameObject.SetActive(true);
        carAni.OnStartCar();
    }

    public void PlayCustomerAni()
    {
        particleWin.gameObject.SetActive(true);
        particleWin.Play();
        aniCustomer.SetBool("take", true);
    }
    private GameObject objTips;
    public void ShowTips()
    {
        if (objTips == null)
        {
            // The tips prefab is chosen by scene name and instantiated at most once; if none
            // loads, objTips stays null and the next call tries again.
            Object prf = Resources.Load("Prefab/Tips/TipsLine_" + levelController.CurrentLevelInfo.SceneName);
            if (prf)
            {
                objTips = Instantiate(prf) as GameObject;
            }
        }
    }
    #endregion

    #region Over

    public override void EndGame(bool isWin, float delay = 1f)
    {
        base.EndGame(isWin, delay);
        // isEnd stops the six-second restart timer in Update.
        isEnd = true;
        if (GameManager.Instance)
        {
            gameController.FinishLevel();
            if (isWin)
            {
                GameDataSender.SendEventMsg(DataSenderConfig.level_win + levelController.currentId.ToString());
            }
        }
    }

    #endregion
}
