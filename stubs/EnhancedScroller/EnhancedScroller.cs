// Stand-in for EnhancedScroller (EnhancedUI, EnhancedUI.EnhancedScroller): ReloadData builds every cell at once (no
// virtualisation): for each data index it asks the delegate for the cell view, puts it under the scroller's container
// and reports it through cellViewVisibilityChanged with active = true. Cells of the previous load are recycled first
// (reported with active = false) and GetCellView reuses them before cloning the prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI
{
    public class SmallList<T>
    {
        T[] data = new T[0];
        public int Count;
        public T this[int i] { get => data[i]; set => data[i] = value; }
        public void Add(T item)
        {
            if (Count == data.Length) Array.Resize(ref data, Math.Max(4, data.Length * 2));
            data[Count++] = item;
        }
        public void Clear() => Count = 0;
    }
}

namespace EnhancedUI.EnhancedScroller
{
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        [NonSerialized] public int dataIndex;
        [NonSerialized] public bool active;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate }
        public enum LoopJumpDirectionEnum { Closest }

        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        public IEnhancedScrollerDelegate Delegate { get; set; }

        readonly List<EnhancedScrollerCellView> activeViews = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> recycledViews = new List<EnhancedScrollerCellView>();
        Transform container, recycledContainer;

        Transform Container => container != null ? container : (container = Child("Container", true));
        Transform RecycledContainer => recycledContainer != null ? recycledContainer : (recycledContainer = Child("Recycled Cells", false));
        Transform Child(string name, bool active)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            go.transform.SetParent(transform, false);
            return go.transform;
        }

        /// <summary>Rebuilds all cells from the delegate. The scroll position is not laid out, so the factor is not used.</summary>
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            foreach (var v in activeViews.ToArray()) Recycle(v);
            activeViews.Clear();
            if (Delegate == null) return;
            int n = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < n; i++)
            {
                Delegate.GetCellViewSize(this, i);
                var v = Delegate.GetCellView(this, i, i);
                if (v == null) continue;
                v.dataIndex = i; v.active = true;
                v.transform.SetParent(Container, false);
                v.transform.localScale = Vector3.one;
                activeViews.Add(v);
                cellViewVisibilityChanged?.Invoke(v);
            }
        }

        /// <summary>A recycled view of the prefab's class, else a clone of the prefab.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            recycledViews.RemoveAll(r => r == null);
            var v = recycledViews.Find(r => r.GetType() == cellPrefab.GetType());
            if (v != null) recycledViews.Remove(v);
            else { v = Instantiate(cellPrefab); v.gameObject.SetActive(true); }
            v.transform.SetParent(Container, false);
            return v;
        }

        /// <summary>Destroys every cell view, active and recycled, without visibility callbacks.</summary>
        public void ClearAll()
        {
            foreach (var v in activeViews) if (v != null) DestroyImmediate(v.gameObject);
            foreach (var v in recycledViews) if (v != null) DestroyImmediate(v.gameObject);
            activeViews.Clear(); recycledViews.Clear();
        }

        /// <summary>Every cell is already built, so the jump only reports that it is done.</summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null,
            LoopJumpDirectionEnum loopJumpDirection = LoopJumpDirectionEnum.Closest) => jumpComplete?.Invoke();

        void Recycle(EnhancedScrollerCellView v)
        {
            if (v == null) return;
            v.transform.SetParent(RecycledContainer, false);
            v.dataIndex = 0; v.active = false;
            recycledViews.Add(v);
            cellViewVisibilityChanged?.Invoke(v);
        }
    }
}
