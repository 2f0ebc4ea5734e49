/*
 * One clickable cell of the pipe puzzle: either a pipe piece (straight or corner) or a pump-type
 * piece with a direction arrow. It tracks which sides are open, which cell feeds it (FromID) and
 * whether it is connected, and shows this through its art, scale, arrow and a fill image. The
 * G4SistTratamentoController provides the art, the column count and a cell's new source after a
 * spin; it is told when a connection drops and when a spin ends. Init must run before anything
 * else.
 */
using UnityEngine;
using UnityEngine.UI;
using V_Lib;
using UnityEngine.EventSystems;

public class SisTratPipeHolder : LocalMonoBehaviour, IPointerClickHandler
{
    public delegate void OnPipeConect();
    public delegate void OnPipeRotate();
    public OnPipeRotate OnRotate;
    public OnPipeConect OnConect;

    /// <summary>
    /// Grid index of this cell; neighbours are compared as ID±1 and ID±Collums.
    /// </summary>
    public int ID;
    /// <summary>
    /// -1 means no feeding cell; cell 0 is set to 999 in SetWaterFlow so it still counts as fed.
    /// </summary>
    public int FromID { get; set; }
    public int ToID { get; set; }
    [HideInInspector]
    public FillOriginHorizontal fillOriginHorizontal = FillOriginHorizontal.none;
    [HideInInspector]
    public FillOriginVertical fillOriginVertical = FillOriginVertical.none;

    public PipeType type;

    public RectTransform rtHolder, rtImgsHolder, rtArrow;
    public Image imgArt, imgToFill, imgMask, imgSelection;
    public bool IsConnected { get; set; }
    public bool ConnectedToTop { get; set; }
    public bool ConnectedToBottom { get; set; }
    public bool ConnectedToLeft { get; set; }
    public bool ConnectedToRight { get; set; }
    /// <summary>
    /// Arrow direction for pump-type pieces, cycled up, right, down, left by SpinPipe.
    /// </summary>
    private PointTo _pointFlowTo;

    public bool isBlocked;
    /// <summary>
    /// While either flag is set, SpinPipe returns at once; _filling is set by SetFill and
    /// SetFinish.
    /// </summary>
    private bool _spinning, _filling;
    /// <summary>
    /// Anchored positions of the fill image at fill 0 and fill 1 for pump-type pieces.
    /// </summary>
    private Vector2 _zeroPos, _onePos;
    public bool IsFilled {
        get { return imgToFill.fillAmount >= 1; }
    }

    private G4SistTratamentoController _controller;

    private enum PointTo { none, up, right, down, left } //Usado somente na seta

    public void Init(PipeType pipeType)
    {
        gameObject.SetActive(true);
        _controller = (G4SistTratamentoController)MiniGameManager;
        // Order matters: the art sets type before SetConnectedTo derives the open sides, and
        // SetFill(0) then hides the fill.
        FromID = ToID = -1;
        SetPipeArt(pipeType);
        SetConnectedTo();
        SetFill(0);

        // Assigning Empty means OnRotate() and OnConect() can be called without null checks; it
        // also replaces any handler attached before Init, so subscribe afterwards.
        OnRotate = Empty;
        OnConect = Empty;
    }

    public void Empty()
    { }

    public void SetPipeArt(PipeType newType)
    {
        // Fetched here as well because SetPipeArt can run before Init.
        if(_controller == null)
            _controller = (G4SistTratamentoController)MiniGameManager;
        
        SisTratImgsHolder artsController = _controller.GetTubeArts(newType);

        type = newType;
        imgArt.sprite = artsController.sprArt;
        imgMask.sprite = artsController.sprMask;
        imgToFill.sprite = artsController.sprWater;
        _zeroPos = artsController.zeroPos;
        _onePos = artsController.onePos;

        // The arrow stays hidden until SetConnection gives a pump-type piece a source.
        rtArrow.gameObject.SetActive(false);

        rtImgsHolder.localRotation = Quaternion.Euler(GetRotation());

        // Pipe types before Bombeamento use a fill image drawn under the art. Types 0 and 1 are
        // straight pipes and fill vertically. Types 2 to 5 are corners and fill radially.
        if (type < PipeType.Bombeamento)
        {
            imgToFill.enabled = true;
            imgToFill.type = Image.Type.Filled;
            // Last sibling draws on top in the UI, so the art covers the fill image and the water
            // shows only through it.
            imgArt.rectTransform.SetAsLastSibling();
            
            if (type > PipeType.Vertical)
            {
                imgToFill.fillMethod = Image.FillMethod.Radial90;
                imgToFill.fillOrigin = 3;
            }
            else
            {
                imgToFill.fillMethod = Image.FillMethod.Vertical;
                imgToFill.fillOrigin = 0;
            }
        }
        else
        {
            // Pump-type pieces hide the fill and move the art to the back, so other images draw
            // over it.
            imgToFill.enabled = false;
            imgToFill.type = Image.Type.Simple;
            imgArt.rectTransform.SetAsFirstSibling();
        }  
    }

    public void SetFinish()
    {
        // Setting _filling locks SpinPipe permanently unless SetFill(0) later clears it.
        _filling = true;
        if (type >= PipeType.Bombeamento)
            rtArrow.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
    }

    public void SetFill(float fill)
    {
        if (imgToFill)
        {
            // The fill image is hidden at 0, so an empty pipe shows only its art.
            imgToFill.enabled = fill > 0;
            imgToFill.fillAmount = fill;
            // Fill 0.5 places the image halfway between _zeroPos and _onePos.
            if(type >= PipeType.Bombeamento)
                imgToFill.rectTransform.anchoredPosition = Vector2.Lerp(_zeroPos, _onePos, fill);
        }
        // The arrow is dimmed only on the change from not filling to filling.
        if (!_filling && fill > 0 && type >= PipeType.Bombeamento)
            rtArrow.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);

        _filling = fill > 0;
    }

    public void SetConnection(bool connect, int id = -1)
    {
        if (connect)
        {
            FromID = id;
            if (type < PipeType.Bombeamento)
            {
                SetWaterFlow();
            }
            else
            {
                // A pump-type piece opens only the side facing its source. With ID 7, FromID 6
                // gives left; with 5 columns, FromID 2 gives top. A fixed first pipe as source
                // also counts as top.
                ConnectedToBottom = ConnectedToTop = ConnectedToRight = ConnectedToLeft = false;
                rtArrow.gameObject.SetActive(true);
                if (FromID + 1 == ID)
                {
                    ConnectedToLeft = true;
                    rtArrow.localRotation = Quaternion.Euler(0, 0, -90);
                    _pointFlowTo = PointTo.left;
                    
                }
                else if (FromID - 1 == ID)
                {
                    ConnectedToRight = true;
                    rtArrow.localRotation = Quaternion.Euler(0, 0, 90);
                    _pointFlowTo = PointTo.right;

                }
                else if (FromID + _controller.Collums == ID || _controller.IsFixedFirstPipe(FromID))
                {
                    ConnectedToTop = true;
                    rtArrow.localRotation = Quaternion.Euler(0, 0, 180);
                    _pointFlowTo = PointTo.up;
                }
                else if (FromID - _controller.Collums == ID)
                {
                    ConnectedToBottom = true;
                    rtArrow.localRotation = Quaternion.Euler(0, 0, 0);
                    _pointFlowTo = PointTo.down;
                }
            }

            OnConect();
        }
        else if(IsConnected)
        {
            _controller.ReleaseConnection(ID);
        }

        IsConnected = connect;

        // While spinning, the tween owns the scale, so scale and arrow are only set here when
        // idle: 1 when connected, 0.8 when not.
        if (!_spinning)
        {
            rtImgsHolder.localScale = Vector3.one * (connect?1f:0.8f);
            if (type >= PipeType.Bombeamento)
            {
                rtArrow.gameObject.SetActive(IsConnected);
                // An unconnected pump-type piece opens all four sides, so it can accept flow from
                // any neighbour.
                if (!IsConnected)
                    ConnectedToBottom = ConnectedToTop = ConnectedToRight = ConnectedToLeft = true;
            }
        }
    }

    public void SpinPipe(bool spinClockWise, bool immediate = false)
    {
        if (_spinning || _filling)
            return;

        _spinning = true;
        AudioManager.PlayOneShot(AudioEvent.G3_SpawnObject);
        if (type < PipeType.Bombeamento) //Girar do 0 a 5
        {
            // Corners step through the four corner types, wrapping from one end of the cycle to
            // the other; straight pieces toggle between Horizontal and Vertical.
            if (type > PipeType.Vertical)
            {
                if (spinClockWise)
                {
                    type = type + 1;
                    if (type == PipeType.Bombeamento) type = PipeType.BottomToRight;
                }
                else
                {
                    type = type - 1;
                    if (type == PipeType.Vertical) type = PipeType.BottomToLeft;
                }
            }
            else
                type = type == PipeType.Vertical ? PipeType.Horizontal : PipeType.Vertical;
        }
        else
        {
            if (spinClockWise)  //Girar do 6 a 9
            {
                // Pump-type pieces keep their type and turn only the arrow, wrapping left back to
                // up and up to left.
                _pointFlowTo = _pointFlowTo + 1;
                if (_pointFlowTo > PointTo.left)
                    _pointFlowTo = PointTo.up;
            }
            else
            {
                _pointFlowTo = _pointFlowTo - 1;
                if (_pointFlowTo < PointTo.up)
                    _pointFlowTo = PointTo.left;
            }
        }
        // After a turn the open sides are recomputed and the old connection dropped; for pipes the
        // controller then reports the new source, or -1.
        SetConnectedTo();
        SetConnection(false);

        if (type < PipeType.Bombeamento)
        {
            FromID = _controller.GetFromConnection(ID);
        }

        // Immediate spins only snap pipe pieces; a pump-type piece gets no arrow rotation here.
        if (immediate)
        {
            if (type < PipeType.Bombeamento)
            {
                rtImgsHolder.localRotation = Quaternion.Euler(GetRotation());
                rtImgsHolder.localScale = Vector3.one * (FromID > -1 ? 1 : 0.8f);
            }
        }
        else if(type >= PipeType.Bombeamento)
        {
            
            // The arrow turns 90 degrees per spin over 0.25 s, clockwise as -90 on Z.
            var TargetRotation = new Vector3(rtArrow.localEulerAngles.x, rtArrow.localEulerAngles.y, rtArrow.localEulerAngles.z + (spinClockWise ? -90 : 90));
            LeanTween.rotateLocal(rtArrow.gameObject, TargetRotation, .25f)
                .setOnComplete(()=>FinishSpining());
        }
        else
        {
            // Pipe tween: shrink to 0.9 in 0.1 s, rotate from 0.1 s to 0.3 s, then settle to 1
            // (connected) or 0.8 from 0.3 s, so it ends at 0.4 s or 0.5 s.
            LeanTween.scale(rtImgsHolder, Vector3.one * 0.9f, 0.1f);
            LeanTween.rotateLocal(rtImgsHolder.gameObject, GetRotation(), 0.2f).setDelay(0.1f);
            LeanTween.scale(rtImgsHolder, Vector3.one * (FromID > -1 ? 1f : 0.8f), FromID > -1 ? 0.1f : 0.2f)
                .setOnComplete(() => FinishSpining()).setDelay(0.3f);
        }

        // IsConnected is set before the tween ends; the flow update waits for FinishSpining.
        IsConnected = FromID > -1;
        OnRotate();

        if (immediate)
            FinishSpining();
    }

    void FinishSpining()
    {
        // Once the spin settles, a fed cell sets its fill direction and the controller re-checks
        // connections from this ID.
        if (_controller && FromID > -1)
        {
            SetWaterFlow();
            _controller.UpdateConnections(ID, true);
        }

        if (IsConnected)
            OnConect();
        
        // Cleared last, so no new spin can start before the connection update is done.
        _spinning = false;
    }

    /// <summary>
    /// Art angles on Z: Vertical and BottomToRight use 0, Horizontal and TopToRight 90, TopToLeft
    /// 180, BottomToLeft 270.
    /// </summary>
    public Vector3 GetRotation()
    {
        switch (type)
        {
            case PipeType.Horizontal:
                return Vector3.forward * 90;
            case PipeType.TopToRight:
                return Vector3.forward * 90;
            case PipeType.TopToLeft:
                return Vector3.forward * 180;
            case PipeType.BottomToLeft:
                return Vector3.forward * 270;
            default:
                return Vector3.zero;
        }
    }

    public void SetWaterFlow()
    {
        fillOriginHorizontal = FillOriginHorizontal.none;
        fillOriginVertical = FillOriginVertical.none;
        // Cell 0 is treated as fed from index -1 while computing its fill direction, then set to
        // 999 at the end so FromID > -1 checks see it as fed.
        if (ID == 0)
            FromID = -1;

        switch (type)
        {
            case PipeType.Horizontal:
			    // A source with a lower index fills from origin 1; for example, FromID 4 and ID 5
			    // give origin 1, and FromID 6 gives origin 0.
			    imgToFill.fillOrigin = FromID < ID ? 1:0;
                fillOriginHorizontal = (FillOriginHorizontal)imgToFill.fillOrigin;
                break;
            case PipeType.Vertical:
			    imgToFill.fillOrigin = FromID < ID ? 1:0;
                fillOriginVertical = (FillOriginVertical)imgToFill.fillOrigin;
                break;
            case PipeType.BottomToRight:
                // The right neighbour (ID+1) is below ID+2 and fills counter-clockwise. The bottom
                // neighbour (ID+Collums, at least ID+3) fills clockwise. The TopToLeft case
                // applies the same split between left (ID-1) and top.
                imgToFill.fillClockwise = FromID < (ID + 2) ? false : true;
                break;
            case PipeType.TopToRight:
                imgToFill.fillClockwise = FromID > ID;
                break;
            case PipeType.TopToLeft:
                imgToFill.fillClockwise = FromID+2 > ID ? false : true;
                break;
            case PipeType.BottomToLeft:
                imgToFill.fillClockwise = FromID < ID;
                break;
            default:
                break;
        }

        if (ID == 0)
            FromID = 999;
    }

    /// <summary>
    /// Derives open sides from the type. Pump-type pieces open only the arrow's side, or all four
    /// when the arrow has no direction.
    /// </summary>
    public void SetConnectedTo()
    {
        ConnectedToBottom = ConnectedToTop = ConnectedToRight = ConnectedToLeft = false;
        switch (type)
        {
            case PipeType.Horizontal:
                ConnectedToRight = ConnectedToLeft = true;
                break;
            case PipeType.Vertical:
                ConnectedToBottom = ConnectedToTop = true;
                break;
            case PipeType.BottomToRight:
                ConnectedToBottom = ConnectedToRight = true;
                break;
            case PipeType.TopToRight:
                ConnectedToTop = ConnectedToRight = true;
                break;
            case PipeType.TopToLeft:
                ConnectedToTop = ConnectedToLeft = true;
                break;
            case PipeType.BottomToLeft:
                ConnectedToBottom = ConnectedToLeft = true;
                break;
            default:
                switch (_pointFlowTo)
                {
                    case PointTo.up:
                        ConnectedToTop = true;
                        break;
                    case PointTo.right:
                        ConnectedToRight = true;
                        break;
                    case PointTo.down:
                        ConnectedToBottom = true;
                        break;
                    case PointTo.left:
                        ConnectedToLeft = true;
                        break;
                    default:
                        ConnectedToBottom = ConnectedToTop = ConnectedToRight = ConnectedToLeft = true;
                        break;
                }
                break;
        }
    }

    public void TrySpin(bool spinClockwise)
    {
        // Blocked cells never spin, and pump-type pieces spin only while connected.
        if (isBlocked) return;

        if (type >= PipeType.Bombeamento && !IsConnected) return;

        SpinPipe(spinClockwise);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Left click spins clockwise; any other button spins counter-clockwise.
        TrySpin(eventData.button == PointerEventData.InputButton.Left);
    }
}
