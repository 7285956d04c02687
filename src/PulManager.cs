using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The pieces on the board and the move rules. Black (mine) runs 24 -> 1, bar 25, off 0; white runs 1 -> 24, bar 0, off 25.
public class PulManager : MonoBehaviour
{
	static PulManager instance;
	public static PulManager Instance { get { return instance; } }

	public List<Pul> puls = new List<Pul>();
	public List<int> dice = new List<int>();	// unused dice of my turn
	public Transform bar, off;
	public bool isDragging;
	Pul dragPul;

	static readonly int[] start = { 24, 24, 13, 13, 13, 13, 13, 8, 8, 8, 6, 6, 6, 6, 6 };

	void Awake()
	{
		instance = this;
	}

	public void setupPuls()
	{
		while (puls.Count < 30)
			puls.Add(Utils.addGameObject("Pul", gameObject).GetComponent<Pul>());
		for (int i = 0; i < 30; i++) {
			Pul p = puls[i];
			bool black = i < 15;
			p.pulNo = i;
			p.slotNo = black ? start[i] : 25 - start[i - 15];
			p.order = i;
			p.gameObject.SetActive(true);
			p.init();
			p.setColor(black ? Constants.PUL_BLACK : Constants.PUL_WHITE);
		}
		dice.Clear();
		isDragging = false;
		reArrangeAllSlots(false);
	}

	public Slot getSlot(int no)
	{
		Slot[] s = BoardScreenManager.Instance.slots;
		return no >= 1 && no <= s.Length ? s[no - 1] : null;
	}

	public List<Pul> getPulsOfSlot(int no)
	{
		List<Pul> l = puls.FindAll(p => p.slotNo == no && !p.toplanmis);
		l.Sort((a, b) => a.order.CompareTo(b.order));
		return l;
	}

	public int count(int no, string color)
	{
		return getPulsOfSlot(no).FindAll(p => p.color == color).Count;
	}

	// Rules ---------------------------------->
	public void setDice(int d1, int d2)
	{
		dice.Clear();
		dice.Add(d1);
		dice.Add(d2);
		if (d1 == d2) {
			dice.Add(d1);
			dice.Add(d1);
		}
	}

	public bool allHome()
	{
		return !puls.Exists(p => p.color == Constants.PUL_BLACK && !p.toplanmis && p.slotNo > 6);
	}

	// Where a black piece on from lands with die, 0 = borne off, -1 = not allowed.
	public int targetFor(int from, int die)
	{
		if (from != 25 && count(25, Constants.PUL_BLACK) > 0)
			return -1;
		int to = from - die;
		if (to >= 1)
			return count(to, Constants.PUL_WHITE) >= 2 ? -1 : to;
		if (!allHome())
			return -1;
		for (int s = from + 1; to < 0 && s <= 6; s++)
			if (count(s, Constants.PUL_BLACK) > 0)
				return -1;
		return 0;
	}

	public List<int> legalTargets(int from)
	{
		List<int> l = new List<int>();
		if (count(from, Constants.PUL_BLACK) == 0)
			return l;
		foreach (int d in dice) {
			int t = targetFor(from, d);
			if (t >= 0 && !l.Contains(t))
				l.Add(t);
		}
		return l;
	}

	// The unused die that takes a piece from -> to, 0 if none; bearing off takes the exact die, else the smallest larger one.
	public int dieFor(int from, int to)
	{
		int best = 0;
		foreach (int d in dice)
			if (targetFor(from, d) == to && (best == 0 || d < best))
				best = d;
		return best;
	}

	// A tap moves by the preferred die when it can, else by another one; -1 when the piece cannot move.
	public int tapTarget(int from, int preferredDie)
	{
		List<int> order = new List<int>(dice);
		if (order.Remove(preferredDie))
			order.Insert(0, preferredDie);
		foreach (int d in order) {
			int t = targetFor(from, d);
			if (t >= 0)
				return t;
		}
		return -1;
	}

	public bool hasAnyMove()
	{
		foreach (Pul p in puls)
			if (p.color == Constants.PUL_BLACK && !p.toplanmis && legalTargets(p.slotNo).Count > 0)
				return true;
		return false;
	}

	public void useDie(int d)
	{
		dice.Remove(d);
	}

	// Moves p to to, hitting a lone piece of the other colour there; past the board it is borne off.
	public void applyMove(Pul p, int to)
	{
		bool black = p.color == Constants.PUL_BLACK;
		if (to >= 1 && to <= 24) {
			List<Pul> o = getPulsOfSlot(to).FindAll(x => x.color != p.color);
			if (o.Count == 1)
				movePulToSlot(o[0], black ? 0 : 25, true);
		} else {
			p.toplanmis = true;
			to = black ? 0 : 25;
		}
		movePulToSlot(p, to, true);
	}
	// <--------------------------------

	public void startMovingPul(Pul pul, int slotNo)
	{
		normalizeSlotTextColors();
		foreach (int t in legalTargets(slotNo))
			if (t >= 1)
				text(t).color = Color.green;
	}

	public void beginDrag(Pul pul)
	{
		isDragging = true;
		dragPul = pul;
		pul.dragSlot = pul.slotNo;
	}

	public void finishDragging()
	{
		isDragging = false;
		normalizeSlotTextColors();
		if (dragPul != null)
			reArrangeSlotPuls(getSlot(dragPul.slotNo), false);
		dragPul = null;
	}

	public void normalizeSlotTextColors()
	{
		Color c = BoardScreenManager.Instance.colorForSlotNumber();
		for (int i = 1; i <= 24; i++)
			text(i).color = c;
	}

	Text text(int no)
	{
		return getSlot(no).GetComponentInChildren<Text>();
	}

	public void movePulToSlot(Pul pul, int slotNo, bool animated)
	{
		int old = pul.slotNo;
		pul.slotNo = slotNo;
		pul.order = 99;
		arrange(old, false, animated);
		arrange(slotNo, pul.toplanmis, animated);
	}

	public void reArrangeSlotPuls(Slot slot, bool animated)
	{
		if (slot == null)
			reArrangeAllSlots(animated);
		else
			arrange(slot.slotNo, false, animated);
	}

	public void reArrangeAllSlots(bool animated)
	{
		for (int s = 0; s <= 25; s++) {
			arrange(s, false, animated);
			arrange(s, true, animated);
		}
	}

	void arrange(int no, bool toplanmis, bool animated)
	{
		List<Pul> l = puls.FindAll(p => p.slotNo == no && p.toplanmis == toplanmis);
		l.Sort((a, b) => a.order.CompareTo(b.order));
		for (int i = 0; i < l.Count; i++) {
			Pul p = l[i];
			p.order = i;
			p.name = (p.color == Constants.PUL_BLACK ? "b" : "w") + no + "_" + i;	// b6_0: the host's click/drag names
			if (isDragging && p == dragPul)
				continue;
			Vector3 v = positionOf(p, i, l.Count);
			if (animated)
				p.transform.DOMove(v, 0.3f);
			else
				p.transform.position = v;
		}
	}

	// Points stack from the board edge inwards (1-12 at the bottom, 13-24 on top); bar and off stack white up, black down.
	Vector3 positionOf(Pul p, int i, int n)
	{
		Vector3[] c = new Vector3[4];
		Slot s = getSlot(p.toplanmis || p.slotNo < 1 || p.slotNo > 24 ? 1 : p.slotNo);
		s.GetComponent<RectTransform>().GetWorldCorners(c);
		float w = c[3].x - c[0].x, h = c[1].y - c[0].y;
		if (s.slotNo != p.slotNo || p.toplanmis) {
			Transform t = p.toplanmis ? off : bar;
			float dir = p.color == Constants.PUL_WHITE ? 1 : -1;
			return t.position + new Vector3(0, dir * (w / 2 + i * (p.toplanmis ? w / 4 : w)), 0);
		}
		float step = n > 5 ? (h - w) / (n - 1) : w;
		float x = (c[0].x + c[3].x) / 2;
		return new Vector3(x, p.slotNo <= 12 ? c[0].y + w / 2 + i * step : c[1].y - w / 2 - i * step, 0);
	}
}
