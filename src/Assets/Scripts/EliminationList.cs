/*
 * Lists racers for an elimination objective. Each added car gets an item row stacked downward.
 * Every frame the cars are sorted by distance, furthest first, and the i-th car is written into
 * the i-th row, so row order is rank order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class EliminationList : MonoBehaviour {
    public GameObject box;
    public GameObject list;
    public GameObject listItem;

    public List<CarIE> cars = new List<CarIE>();
    public List<EliminationListItem> items = new List<EliminationListItem>();

    private float offset = -135f;

    private void Start() {
        // && binds tighter than ||, so the box shows in story mode with objective type 5, or
        // whenever the debug type is 5.
        box.SetActive(Global.isStoryMode && ModeManager.Instance.objectivesController.type == 5 || ObjectivesController.debugType == 5);
    }

    private void OnDisable() {
        box.SetActive(false);
    }

    public void AddCarToList(CarIE car) {
        cars.Add(car);
        // Rows are 135 units apart: the third car's row sits at y -270.
        float newY = (cars.Count() - 1) * offset;
        GameObject go = Instantiate(listItem, Vector3.zero, Quaternion.identity, list.transform);
        go.transform.localPosition = new Vector3(0, newY, 0);
        go.SetActive(true);
        items.Add(go.GetComponent<EliminationListItem>());
        // Positions are 1-based and fixed per row; the sorting in Update changes which car a row
        // shows.
        items.Last().pos = cars.Count();
    }

    public void ClearList() {
        cars.Clear();
        items.Clear();
    }

    private void Update() {
        if (cars.Count() == 0) { return; }
        // Assumes items and cars have the same count, which holds because AddCarToList grows both
        // together.
        cars = cars.OrderByDescending(x => x.GetDistance()).ToList();
        int i = 0;
        foreach (CarIE car in cars) {
            items[i].UpdateItem(car);
            i++;
        }
    }
}
