/*
 * Lets the player move a board piece by clicking it or by dragging it onto a slot, and hands the
 * move to the board and piece managers. A click, or a drop back on the starting slot, calls
 * pieceMove with target 0. A drop on a green-labelled slot calls pieceMove with that slot, and any
 * other drop returns the piece. During a drag the pointer position is turned into a slot number
 * from 1 to 24, and that slot's label is tinted yellow. Vars.Instance.reclickEnable and isMoving
 * lock the piece after each action until enableReclick runs half a second later.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Pul : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int pulNo;
    public int slotNo;
    public int order;
    public string color;
    public int dragSlot;
    public int startSlotNo;
    public bool toplanmis { get; set; }

    Vector3 	startPosition;
    Vector3 	oldPosition;

    public bool 	isMoving;			// piece is animating
    bool 			touched;

    Button 			button;

    bool            disableClick;

    /// <summary>
    /// Seconds before enableReclick unlocks input after a click or drop.
    /// </summary>
    float enableClickTime = 0.5f;

    // Use this for initialization
    void Start() { }


    public void init()
    {
		// Records the current slot as the move origin and replaces any earlier click listener.
		startSlotNo = slotNo;

		button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(clicked);

		
		toplanmis = false;
    }

    bool canInteract()
    {
        // White pieces, turn 0, the other player's turn, a running auto-move, auto-approve or turn
        // check, the half-second reclick lock, a moving piece and toplanmis each block input.
        if (color == Constants.PUL_WHITE || Vars.Instance.turnNumber == 0 || isMoving || !Vars.Instance.myTurn || Vars.Instance.automove_rurnning || Vars.Instance.autoapprove_running || Vars.Instance.checking_turns || !Vars.Instance.reclickEnable || toplanmis)
        {
            return false;
        }

        return true;
    }

    bool canDrag()
    {
        Utils.Log("CAN DRAG: " + Vars.Instance.checking_turns);
        if (color == Constants.PUL_WHITE || Vars.Instance.turnNumber == 0 || !Vars.Instance.myTurn || Vars.Instance.automove_rurnning || Vars.Instance.checking_turns) {
            return false;
        }

        return true;
    }

	void clicked()
	{
        // disableClick is set when a drag begins, so the click event that follows a drag is
        // ignored until enableReclick clears it.
        if (!canInteract() || disableClick)
            return;

        runClick();
    }

    public void setIndexAsTop()
    {
        // Moves the piece to the end of its siblings so it draws above the other pieces.
        transform.SetSiblingIndex(PulManager.Instance.puls.Count);
    }

    void runClick()
    {
        setIndexAsTop();

        Vars.Instance.reclickEnable = false;

        // keep current slot location info in startSlotNo
        if (slotNo != 0)
            startSlotNo = slotNo;

        // Click moves pass target 0 and false as the fourth argument; a drop passes the chosen
        // slot and true.
        BoardScreenManager.Instance.pieceMove(this, startSlotNo, 0, false, false);

        Invoke("enableReclick", enableClickTime);
    }

    void enableReclick()
    {
        Vars.Instance.reclickEnable = true;
        isMoving = false;
        disableClick = false;

        // Runs half a second after every click or drop and re-lays out the pieces of all slots.
        PulManager.Instance.reArrangeAllSlots(false);
    }

    // Drag ---------------------------------->
    public void OnBeginDrag(PointerEventData eventData)
    {
        setIndexAsTop();

        if (!canInteract())
            return;
        
        disableClick = true;
        // The pointer start and the piece's own position are kept for the ratio used in OnDrag.
        startPosition = eventData.position;

        oldPosition = transform.position;


        // keep current slot location info in startSlotNo
        startSlotNo = slotNo;

        PulManager.Instance.startMovingPul(this, slotNo);
        PulManager.Instance.beginDrag(this);
    }
    public void OnDrag(PointerEventData eventData)
    {
        setIndexAsTop();

        if (!canInteract())
            return;
        
        // Scales the pointer x by the piece/pointer ratio from drag start, to pick the half of the
        // board.
        float dX = (eventData.position.x * oldPosition.x / startPosition.x);

        transform.position = eventData.position;


        Slot slot1 = PulManager.Instance.getSlot(1);

        // Adds half of slot 1's width to its x, then takes it back off when the scaled pointer is
        // in the left half of the screen.
        float slot1x = slot1.transform.position.x + Utils.sizeOf(slot1.gameObject).width / 2;

        if (dX < (Screen.width / 2))
        {
            slot1x -= Utils.sizeOf(slot1.gameObject).width / 2;
        }

        // With a slot width of 100 and slot1x of 1000, a piece at x 750 gives (1000 - 750) / 100 =
        // 2.5, truncated to 2, plus 1, so slot 3; in the upper half of the screen this becomes 25
        // - 3 = 22.
        int newDragSlot = (int)((slot1x - transform.position.x) / Utils.sizeOf(PulManager.Instance.getSlot(1).gameObject).width) + 1;
        if (transform.position.y > Screen.height / 2)
        {
            newDragSlot = 25 - newDragSlot;
        }

        if (newDragSlot != dragSlot)
        {
            dragSlotChanged(newDragSlot);
        }
    }

    void dragSlotChanged(int newDragSlot)
    {
        // if moved out of the board
        if (newDragSlot > 24 || newDragSlot < 1 || newDragSlot > startSlotNo)
        {
            // Slots above startSlotNo are refused too, so a piece can only be dragged toward lower
            // numbers; dragSlot falls back to the origin.
            dragSlot = startSlotNo;
            return;
        }

        foreach (Slot slot in BoardScreenManager.Instance.slots)
        {
            // Only yellow labels are reset, so green labels, which dragEnd accepts as targets,
            // stay green.
            if (slot.gameObject.GetComponentInChildren<Text>().color == Color.yellow)
                slot.gameObject.GetComponentInChildren<Text>().color = BoardScreenManager.Instance.colorForSlotNumber();
        }

        dragSlot = newDragSlot;
        Slot dragOnSlot = PulManager.Instance.getSlot(dragSlot);
        // A green label is left green so the slot still shows as a valid drop.
        if (dragOnSlot.gameObject.GetComponentInChildren<Text>().color != Color.green)
        {
            dragOnSlot.gameObject.GetComponentInChildren<Text>().color = Color.yellow;
        }
    }

    void normalizeColorAllSlots()
    {
		PulManager.Instance.normalizeSlotTextColors();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragEnd();
    }

    public void dragEnd()
    {
		
		PulManager.Instance.isDragging = false;
		// While input is locked, the origin slot's pieces are re-arranged and nothing moves.
		if (!canInteract())
		{
			PulManager.Instance.reArrangeSlotPuls(PulManager.Instance.getSlot(startSlotNo), true);
			return;
		}
		

        // self drop
        if (dragSlot == 0 || dragSlot > startSlotNo)
        {
            dragSlot = startSlotNo;
        }

        // A drop back on the origin takes the same path as a click.
        if (dragSlot == startSlotNo)
        {
            slotNo = startSlotNo;
            runClick();

            return;
        }

        // Locks input for the same half second as a click, and isMoving keeps canInteract false
        // until enableReclick runs.
        Vars.Instance.reclickEnable = false;
        isMoving = true;
        Invoke("enableReclick", enableClickTime);

        // The colour and turn checks are repeated at drop time, and a failing check sends the
        // piece back to its origin slot.
        if (color == Constants.PUL_WHITE || Vars.Instance.turnNumber == 0 || !Vars.Instance.myTurn)
        {
            PulManager.Instance.movePulToSlot(this, startSlotNo, true);
            normalizeColorAllSlots();
            return;
        }

        // Only a green label on the target slot lets the move reach the board; otherwise the piece
        // returns and the slot colours are normalized.
        if (PulManager.Instance.getSlot(dragSlot).gameObject.GetComponentInChildren<Text>().color != Color.green)
        {
            PulManager.Instance.movePulToSlot(this, startSlotNo, true);
            normalizeColorAllSlots();
        }
        else
        {
            Utils.Log("SLOT: " + startSlotNo + " / " + slotNo);

            BoardScreenManager.Instance.pieceMove(this, startSlotNo, dragSlot, true, false);
        }
    }
    // <--------------------------------

    public void setColor(string color)
    {
        // Any colour other than PUL_BLACK gets the white sprite, but the given string is still
        // stored as color.
        if (color == Constants.PUL_BLACK)
            GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("pul_black", typeof(Sprite));
        else
            GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("pul_white", typeof(Sprite));

        this.color = color;
    }
}
