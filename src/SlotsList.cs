/*
 * Builds a horizontally scrolling list of slot items from the session's slot list, or from its
 * default list when that is empty, sorted by MinLevel. Start finds the scene objects by name and
 * starts FillSlotsGrid. That coroutine waits for login, creates one item per slot plus grouped
 * radio selectors, and then restores the saved selection. NextSlot, PreviousSlot, the restore and
 * Update all change the selection through SetCurrentPosition. It raises Refreshed and updates the
 * arrows, the counter, the selectors and the current item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Server;
using UnityEngine;
using UnitySlot;

public class SlotsList : MonoBehaviour
{
    public bool showSlotPosition;
    public bool showSlotRadioSelector;
    /// <summary>
    /// The event starts with an empty handler, so raising it needs no null check; FillSlotsGrid
    /// adds each item's OnRefresh.
    /// </summary>
    public event SlotRefreshItemDelegate Refreshed = (position, useSoundSwitch) => { };
    private List<SlotInfo> slotsInfo;
    private List<GameObject> slotRadioSelectors;
    private UIScrollView _rootScrollView;
    public List<GameObject> slots;
    public GameObject SlotItemPrefab;
    public GameObject SlotRadioSelectorPrefab;
    private GameObject _rootGrid;
    private GameObject _prevSlotControl;
    private GameObject _nextSlotControl;
    private UILabel _selectedSlotPosition;
    private GameObject _slotRadioSelectorContainer;
    private int currentPosition;
    private bool _UseSoundSwitch;
    private bool swipeControlEnabled = true;
    private bool touched;

    private void Start()
    {
        _rootGrid = GameObject.Find("Grid");
        _rootScrollView = GetComponent<UIScrollView>();
        _prevSlotControl = GameObject.Find("LeftControl");
        _nextSlotControl = GameObject.Find("RightControl");
        var slotPositionGameObject = GameObject.Find("SlotPosition");
        if (slotPositionGameObject != null)
        {
            slotPositionGameObject.SetActive(showSlotPosition);
            if (slotPositionGameObject && showSlotPosition)
            {
                _selectedSlotPosition = slotPositionGameObject.GetComponent<UILabel>();
            }
        }

        if (showSlotRadioSelector && SlotRadioSelectorPrefab)
        {
            _slotRadioSelectorContainer = GameObject.Find("SlotRadioSelectorContainer");
            slotRadioSelectors = new List<GameObject>();
        }
        
        slots = new List<GameObject>();
        slotsInfo = Core.Server.SessionData.Instance.SlotList;
        if (slotsInfo == null || slotsInfo.Count < 1)
        {
            slotsInfo = Core.Server.SessionData.Instance.DefaultSlotList;
        }

        slotsInfo.Sort(SortByLevel);
        if (slotsInfo != null)
        {
            StartCoroutine(FillSlotsGrid());
        }

        var rootColider = GetComponent<BoxCollider>();
        if (rootColider != null && _rootGrid != null)
        {
            var gridObject = _rootGrid.GetComponent<UIGrid>();
            // The drag collider is one cell wider than the slots need. For example, 5 slots with
            // cellWidth 300 give a width of 1800, centered at 900 - 400 = 500. cellHeight cancels
            // out of cellH, leaving 20.
            var cellW = gridObject.cellWidth*(slotsInfo.Count + 1);
            var cellH = gridObject.cellHeight + 20f - gridObject.cellHeight;
            rootColider.center = new Vector3(cellW/2 - 400, cellH, 1);
            rootColider.size = new Vector3(cellW, gridObject.cellHeight, 1);
        }
        else
        {
            LogUtil.D(this, "Slot scroll view must contain collider and grid");
        }
    }

    private static int SortByLevel(SlotInfo si1, SlotInfo si2)
    {
        return si1.MinLevel.CompareTo(si2.MinLevel);
    }

    private IEnumerator FillSlotsGrid()
    {
        _rootGrid.SetActive(false);
        // Checks once per frame, and the grid stays hidden until login.
        while (!Core.Server.SessionData.Instance.IsLoggedIn)
        {
            yield return new WaitForEndOfFrame();
        }

        for (var index = 0; index < slotsInfo.Count; index++)
        {
            var slotInfo = slotsInfo[index];
            var instance = NGUITools.AddChild(_rootGrid, SlotItemPrefab);
            instance.GetComponent<SlotItemCenterOnClick>().ItemIndex = index;
            instance.GetComponent<SlotItemCenterOnClick>().Item = instance;
            var itemActions = instance.GetComponent<SlotItemActions>();
            itemActions.SlotInfo = slotInfo;
            // Every item subscribes, so one Refreshed call tells all items the new position.
            Refreshed += itemActions.OnRefresh;
            instance.SetActive(true);
            instance.name = slotInfo.Id;
            slots.Add(instance);
            if (SlotRadioSelectorPrefab && _slotRadioSelectorContainer)
            {
                // Places one selector per three slots, at indices 0, 3, 6 and so on, plus one at
                // the last index when the count is a multiple of 3. Six slots get selectors at 0,
                // 3 and 5; seven slots get them at 0, 3 and 6.
                if (index%3 == 0 || (index + 1 == slotsInfo.Count && slotsInfo.Count%3 == 0))
                {
                    var instanceSlotRadioSelector = NGUITools.AddChild(_slotRadioSelectorContainer,
                                                                       SlotRadioSelectorPrefab);
                    instanceSlotRadioSelector.GetComponent<SlotItemCenterOnClick>().ItemIndex = index;
                    instanceSlotRadioSelector.GetComponent<SlotItemCenterOnClick>().Item = instance;
                    instanceSlotRadioSelector.name = slotInfo.Id;
                    slotRadioSelectors.Add(instanceSlotRadioSelector);
                }
            }
        }

        yield return new WaitForEndOfFrame();
        _rootGrid.GetComponent<UIGrid>().Reposition();
        if (_slotRadioSelectorContainer)
        {
            _slotRadioSelectorContainer.GetComponent<UIGrid>().Reposition();
        }
        yield return new WaitForEndOfFrame();
        
        _rootGrid.SetActive(true);

        var currentSlotId = GamePrefs.GetString("selectedSlotId", string.Empty);
        var slotItemIndex = GamePrefs.GetInt("selectedSlotIndex", 0);
        // A stored index past the end of the list falls back to the first slot.
        if (slotItemIndex >= slots.Count)
        {
            slotItemIndex = 0;
        }
        // A saved slot id overrides the index and is matched case-insensitively against item
        // names, which are slot ids; if several match, the last wins. The id is then cleared, so
        // it applies only once.
        if (!string.IsNullOrEmpty(currentSlotId))
        {
            foreach (GameObject slot in slots)
            {
                if (slot.name.ToLower().Equals(currentSlotId.ToLower()))
                {
                    slotItemIndex = slot.GetComponent<SlotItemCenterOnClick>().ItemIndex;
                }
            }

            GamePrefs.Add("selectedSlotId", string.Empty);

        }
        yield return new WaitForEndOfFrame();
        // Subscribers get false for this restoring call only; later changes pass true.
        _UseSoundSwitch = false;
        SetCurrentPosition(slotItemIndex);
        _UseSoundSwitch = true;
    }

    public int GetCurrentPosition()
    {
        return currentPosition;
    }

    /// <summary>
    /// Nothing checks bounds here. position must lie in 0..slots.Count-1, because
    /// ChangeStateScrollControll indexes slots with it. NextSlot and PreviousSlot stay in range
    /// only while the arrows are disabled at the ends, as done below.
    /// </summary>
    public void SetCurrentPosition(int position)
    {
        currentPosition = position;
        RefreshItems();
        ChangeStateScrollControll();
    }

    public void NextSlot()
    {
        LogUtil.D("Next slot action");
        SetCurrentPosition(currentPosition += 1);
    }

    public void PreviousSlot()
    {
        LogUtil.D("Prev slot action");
        SetCurrentPosition(currentPosition -= 1);
    }

    public void ChangeStateScrollControll()
    {
        var stateLeftControl = (currentPosition == 0) ? false : true;
        _prevSlotControl.GetComponent<UIButton>().isEnabled = stateLeftControl;
        _prevSlotControl.GetComponent<BoxCollider>().enabled = stateLeftControl;
        var stateRightControl = (currentPosition < slots.Count - 1) ? true : false;
        _nextSlotControl.GetComponent<UIButton>().isEnabled = stateRightControl;
        _nextSlotControl.GetComponent<BoxCollider>().enabled = stateRightControl;
        if (showSlotPosition)
        {
            // The counter is one-based, so position 2 of 5 slots reads 3/5.
            _selectedSlotPosition.text = string.Format("{0}/{1}", currentPosition + 1, slots.Count);
        }

        if (showSlotRadioSelector && slotRadioSelectors != null)
        {
            foreach (GameObject radioButton in slotRadioSelectors)
            {
                radioButton.GetComponent<UIButton>().isEnabled = true;
                radioButton.GetComponent<BoxCollider>().enabled = true;
            }
            // Every selector is enabled first, so only the one for the current group ends up
            // disabled.
            slotRadioSelectors[GetCurrentPositionWithLimit()].GetComponent<UIButton>().isEnabled = false;
            slotRadioSelectors[GetCurrentPositionWithLimit()].GetComponent<BoxCollider>().enabled = false;
        }

        // Every download button is hidden, and then only the current item refreshes itself.
        foreach (var slotItem in slots)
        {
            slotItem.GetComponent<SlotItemActions>().DownloadButton.SetActive(false);
        }

        slots[currentPosition].GetComponent<SlotItemActions>().RefreshSlotItem();
    }

    private void RefreshItems()
    {
        Refreshed(currentPosition, _UseSoundSwitch);
    }

    private void Update()
    {
        if (_rootScrollView != null && _rootScrollView.centerOnChild != null && _rootScrollView.centerOnChild.centeredObject != null)
        {
            // Keeps the selection in step with swipes: when the scroll view centers another item,
            // that item's index becomes the position.
            int centernedIndex =
                _rootScrollView.centerOnChild.centeredObject.GetComponent<SlotItemCenterOnClick>().ItemIndex;

            if (currentPosition != centernedIndex)
            {
                SetCurrentPosition(centernedIndex);
            }
        }
    }

    private int GetCurrentPositionWithLimit()
    {
        // Both operands are ints, so the division truncates before Ceil. Position 4 gives 5/3 = 1,
        // and position 1 gives 0.
        return (int) Mathf.Ceil((currentPosition + 1)/3);
    }
}
