/*
 * Shows filter integrity as a row of child mesh segments and logs depletion, listening to both
 * filter events only while enabled. Segments are collected from children and ordered by name,
 * descending. Each update lights a number of them proportional to the reported percent.
 */
using System;
using System.Linq;
using UnityEngine;

public class FilterUiDebugger : MonoBehaviour
{
    
    public int MaxItemsVisible = 21;
    public int MaximumFilterIntegrity = 100;

    private EventBinding<FilterAmountUpdatedEvent> filterUpdatedBindingTester;
    private EventBinding<FilterDepletedEvent> filterDedBindingTester;
    private MeshFilter[] segments;
    
    private void OnEnable() {
        filterUpdatedBindingTester = new EventBinding<FilterAmountUpdatedEvent>(UpdateFilter);
        EventBus<FilterAmountUpdatedEvent>.Register(filterUpdatedBindingTester);
        filterDedBindingTester = new EventBinding<FilterDepletedEvent>(DebugFilterDed);
        EventBus<FilterDepletedEvent>.Register(filterDedBindingTester);
        MeshFilter[] segmentsSource = gameObject.GetComponentsInChildren<MeshFilter>();
        segments = segmentsSource.OrderBy(x => x.name).Reverse().ToArray();
        // UpdateDisplay expects a fraction; any value of 1 or more lights every segment, and this
        // initial call produces exactly that.
        UpdateDisplay(MaximumFilterIntegrity);
    }

    private void OnDisable() {
        EventBus<FilterAmountUpdatedEvent>.Deregister(filterUpdatedBindingTester);
        EventBus<FilterDepletedEvent>.Deregister(filterDedBindingTester);
    }

    private void UpdateFilter(FilterAmountUpdatedEvent e) {
        Debug.Log($"Filter display updating to new filter integrity amount amount: {e.newAmount}");
        UpdateDisplay(e.percent);
    }

    private void DebugFilterDed() {
        Debug.Log("Uhoh the filter is kaput komrade");
    }

    private void UpdateDisplay(float integrityPercent)
    {
        // Example: a percent of 0.5 with 21 segments gives floor(10.5) = 10 lit, indices 11 to 20.
        int itemsToShow = (int)Mathf.Floor(integrityPercent * MaxItemsVisible);
        Debug.Log($"Items {itemsToShow}, percent: {integrityPercent}");
        // Runs up to MaxItemsVisible, so at least that many MeshFilter children must exist.
        for(int i = 0; i < MaxItemsVisible; i++)
        {
            // Higher indices light first; index i shows when it is at least MaxItemsVisible minus
            // itemsToShow, so itemsToShow segments light.
            segments[i].gameObject.SetActive(i >= (MaxItemsVisible - itemsToShow));
           
        }
    }
}
