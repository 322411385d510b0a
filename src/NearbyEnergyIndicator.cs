/*
 * Points toward energy pickups that are near but off screen. Every detectInterval seconds a
 * coroutine rescans a circle around this object and builds one indicator per pickup. Each frame,
 * every indicator moves to the edge of a rectangle 90% the size of the camera view and turns
 * toward its pickup. _nearbyEnergy and _indicators are parallel lists, so index i in one belongs
 * to index i in the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NearbyEnergyIndicator : MonoBehavclops {

  public GameObject indicatorPrefab;
  public float radius;
  public float detectInterval;

  private List<EnergyPickup> _nearbyEnergy;
  private List<Transform> _indicators;

  private Vector2 _screenSize;
  private float _angleThreshold;

  public void Start() {
    SetScreenSize();
    SetAngleThreshold();

    StartCoroutine(DetectPeriodically());
  }

  public void Update() {
    MoveIndicators();
  }

  private IEnumerator DetectPeriodically() {
    while(true) {
      Detect();
      yield return new WaitForSeconds(detectInterval);
    }
  }

  private void Detect() {
    // Scans only the layer named by Layers.Collectable and keeps objects that have an
    // EnergyPickup.
    var objects = Physics2D.OverlapCircleAll(Cached<Transform>().position, radius, LayerMask.GetMask(new string[] { Layers.Collectable } ));
    
    _nearbyEnergy = new List<EnergyPickup>();

    foreach(var obj in objects) {
      var energy = obj.GetComponent<EnergyPickup>();

      if(energy != null) {
        _nearbyEnergy.Add(energy);
      }
    }

    // All indicators are destroyed and recreated on each scan rather than matched to the old ones.
    RecreateIndicators();
  }

  private void RecreateIndicators() {
    ClearIndicators();
    CreateIndicators();
  }

  private void ClearIndicators() {
    if(_indicators == null) {
      return;
    }

    foreach(var t in _indicators) {
      Destroy(t.gameObject);
    }

    _indicators.Clear();
  }

  private void CreateIndicators() {
    if(_indicators == null) {
      _indicators = new List<Transform>();
    }

    if(_nearbyEnergy == null || _nearbyEnergy.Count == 0) {
      return;
    }

    for(int i = 0; i < _nearbyEnergy.Count; i++) {
      GameObject obj = (GameObject) Instantiate(indicatorPrefab, Vector3.zero, Quaternion.identity);
      obj.transform.parent = Cached<Transform>();
      _indicators.Add(obj.transform);
    }

    MoveIndicators();
  }

  private void MoveIndicators() {
    // Walks backwards so RemoveAt does not shift entries not yet visited; a destroyed pickup
    // compares equal to null in Unity and is dropped along with its indicator.
    for(int i = _nearbyEnergy.Count - 1; i >= 0; i--) {

      var energy = _nearbyEnergy[i];
      var indicator = _indicators[i];

      if(energy == null) {
        if(indicator != null) {
          Destroy(indicator.gameObject);
        }
        _nearbyEnergy.RemoveAt(i);
        _indicators.RemoveAt(i);
        continue;
      }

      Vector3 offset = energy.Cached<Transform>().position - Cached<Transform>().position;
      DisableIfOnScreen(indicator, offset);
      PositionIndicator(indicator, offset);
    }
  }

  private void DisableIfOnScreen(Transform indicator, Vector3 offset) {
    // An indicator is shown only when its pickup lies beyond the padded half-width or half-height.
    if(Mathf.Abs(offset.x) > _screenSize.x * 0.5f || Mathf.Abs(offset.y) > _screenSize.y * 0.5f) {
      indicator.gameObject.SetActive(true);
    } else {
      indicator.gameObject.SetActive(false);
    }
  }

  private void PositionIndicator(Transform indicator, Vector3 offset) {
    offset.z = 0;
    float angle = Mathf.Atan2(offset.y, offset.x);

    if(angle < 0f) {
      angle += Mathf.PI * 2f;
    }

    // Projects the direction onto the padded screen rectangle.
    float tan = Mathf.Tan(angle);

    float x = 0f;
    float y = _screenSize.x * 0.5f * tan;

    // Example with a 16 by 9 rectangle: offset (1, 1) gives 45 degrees and y of 8, which is beyond
    // 4.5, so the indicator lands on the top edge at (4.5, 4.5). Offset (10, 1) gives y of 0.8, so
    // it lands on the right edge at (8, 0.8).
    if(Mathf.Abs(y) < _screenSize.y * 0.5f) {
      if(angle < Mathf.PI * 0.5f || angle > Mathf.PI * 1.5f) {
        x = _screenSize.x * 0.5f;
      } else {
        x = _screenSize.x * -0.5f;
        // In the left half the tangent has the opposite sign, so y is flipped to point the right
        // way; below, x is flipped the same way for the lower half.
        y = -y;
      }
    } else {
      x = _screenSize.y * 0.5f / tan;

      if(angle < Mathf.PI) {
        y = _screenSize.y * 0.5f;
      } else {
        y = _screenSize.y * -0.5f;
        x = -x;
      }
    }

    indicator.localPosition = new Vector3(x, y, 0f);
    indicator.up = offset.normalized;
  }

  private void SetScreenSize() {
    float height = Camera.main.orthographicSize * 2f;

    // Example: orthographic size 5 and aspect 16:9 give a 17.8 by 10 view, padded to 16 by 9.
    _screenSize = new Vector2(Camera.main.aspect * height, height) * 0.9f;
  }

  private void SetAngleThreshold() {
    _angleThreshold = Mathf.Atan2(_screenSize.y, _screenSize.x);

    if(_angleThreshold < 0) {
      _angleThreshold += Mathf.PI * 2;
    }
  }

}
