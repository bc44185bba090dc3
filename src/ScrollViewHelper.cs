/*
 * Shows a long list in a ScrollRect by reusing a small pool of row objects. MappingData sizes the
 * content for every item and creates the first rows; each scroll event turns the content offset
 * into a focus row, and Render hides all rows and redraws a window around it. GetNewElement takes
 * an inactive pooled row or clones ElementTemp, places it by data index, stripes it and hands it
 * to MappingElement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollViewHelper<TE, TD> : MonoBehaviour where TE : Component where TD : class
{
    /// <summary>
    /// Pool of row objects; inactive ones are free for reuse.
    /// </summary>
    public List<TE> ListElement = new List<TE>();
    public static readonly string COLORLIGHT = "#252474FF";
    public static readonly string COLORDARK = "#1D1A5DFF";
    public float ElementHeight;
    public ScrollRect ScrollRect;
    public RectTransform RectContent;
    public TE ElementTemp;
    private List<TD> _listData;
    private int _totalElement;
    private int _curElementFocus;

    public Action<Vector2> OnScrollMove;

    protected virtual void Start()
    {
        ScrollRect.onValueChanged.AddListener(OnScrolling);
    }

    /// <summary>
    /// Hook for subclasses to fill a row from its data item; the base version does nothing.
    /// </summary>
    public virtual void MappingElement(TE element, TD data)
    {
    }

    public void MappingData(List<TD> listData)
    {
        if (listData == null)
        {
            gameObject.SetActive(false);
            return;
        }
        
        _listData = listData;

        gameObject.SetActive(true);

        ResetAll();

        // Moves the content back to the top before resizing it to hold every item.
        RectContent.localPosition =
            new Vector3(RectContent.localPosition.x, 0, 0);

        RectContent.sizeDelta =
            new Vector2(RectContent.sizeDelta.x, ElementHeight * _listData.Count);

        // Rows that fit in the viewport plus 7 spare, e.g. a 700-high viewport with 100-high rows
        // gives 7 + 7 = 14.
        _totalElement = Mathf.FloorToInt(ScrollRect.GetComponent<RectTransform>().sizeDelta.y / ElementHeight) + 7;

        var countCreate = _listData.Count > _totalElement ? _totalElement : _listData.Count;

        for (int i = 0; i < countCreate; i++)
            GetNewElement(i);
    }

    public void ResetAll()
    {
        foreach (var element in ListElement)
            element.gameObject.SetActive(false);
    }

    #region Dynamic_Render

    public void OnScrolling(Vector2 pos)
    {
        if (OnScrollMove != null)
            OnScrollMove(RectContent.anchoredPosition);

        // A list no longer than the viewport's row count had all its rows created in MappingData,
        // so nothing is recycled.
        if (_listData == null || _listData.Count <= _totalElement - 7) return;

        // With offset 320 and height 100, round(3.2) - 1 gives focus row 2.
        var focus = Mathf.RoundToInt(RectContent.anchoredPosition.y / ElementHeight) - 1;
        if (focus == _curElementFocus) return;

        _curElementFocus = focus;

        if (_curElementFocus < 0) _curElementFocus = 0;

        Render();
    }

    private void Render()
    {
        ResetAll();

        if (_listData.Count > _curElementFocus)
            GetNewElement(_curElementFocus);

        // With focus 5 the loop draws rows 4 and 3; with focus 3 or less no rows above are drawn.
        if (_curElementFocus > 3)
            for (int i = _curElementFocus - 1; i > _curElementFocus - 3; i--)
                GetNewElement(i);

        // With 14 pooled slots, focus 5 and 100 items, rows 6 to 14 are drawn; near the end the
        // loop stops at the last item.
        if (_curElementFocus + (_totalElement - 4) < _listData.Count)
            for (int i = _curElementFocus + 1; i < _curElementFocus + _totalElement - 4; i++)
                GetNewElement(i);
        else
            for (int i = _curElementFocus + 1; i < _listData.Count; i++)
                GetNewElement(i);
    }

    private void GetNewElement(int pos)
    {
        if (pos >= _listData.Count) return;
        TE element = null;

        foreach (var child in ListElement)
        {
            // A row is free when it is itself inactive, whatever its parents are. New clones are
            // placed under the template's parent and kept in the pool.
            if (child.gameObject.activeSelf) continue;
            element = child;
            break;
        }

        if (element == null)
        {
            element = Instantiate(ElementTemp);
            element.transform.SetParent(ElementTemp.transform.parent);
            ListElement.Add(element);
        }

        element.transform.localPosition = new Vector3(0, -ElementHeight * pos, 0);
        element.transform.localScale = Vector3.one;
        // Color follows the data index, not the pooled row, so stripes stay steady while rows are
        // reused.
        element.GetComponent<Image>().color = Utils.HexToColor(pos % 2 == 0 ? COLORLIGHT : COLORDARK);
        MappingElement(element, _listData[pos]);
        element.gameObject.SetActive(true);
    }

    #endregion
}
