/*
 * Checks a stroke drawn across ChangeOnMouseOver points. A press resets the points; holding the
 * button over any point then starts ReadSequence, which counts each point entered for the first
 * time. Success comes once every point is entered, or with desenhoFechado once the pointer returns
 * to the first point; releasing or leaving all points fails. Results go through finishAlert, which
 * Awake links to Finish.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class GestureSequenceHolder : MonoBehaviour {
	public delegate void FinishDelegate(bool result);

	public Color colorDefault, colorActive, colorRight, colorWrong, lineColor;
	public ChangeOnMouseOver[] changeSequence;
	public FinishDelegate finishAlert;
	public bool desenhoFechado;
	bool _reading, _waitingForFirst, _startDraw;
	int _currentId, _count, _firstId;

	public bool Finished { get; private set; }

	void Awake() {	
		finishAlert += Finish;
	}

	void Update() {
		if (_reading) {
			return;
		}

		// _startDraw is set only by a fresh press, so after a failure the next press resets the
		// points before reading starts again.
		if (_startDraw) {
			if (Input.GetMouseButton(0)) {
				for (int i = 0; i < changeSequence.Length; i++) {
					if (changeSequence[i].Active) {
						StartCoroutine(ReadSequence());
						break;
					}
				}
			}
		} else {
			if (Input.GetMouseButtonDown(0)) {
				SetState(null);
				_startDraw = true;
			}
		}
	}

	void TestSequence() {
		_currentId = -1;
		for (int i = 0; i < changeSequence.Length; i++) {
			if (changeSequence[i].Active) {
				_currentId = i;
				if (!_waitingForFirst && !changeSequence[_currentId].WasActivated) {
					changeSequence[_currentId].WasActivated = true;
					_count--;
					if (_count < 1) {
						if (desenhoFechado) {
							_waitingForFirst = true;
						} else {
							SetState(true);
						}
					}
				}
				return;
			}
		}
		SetState(false);
	}

	public void AlinharPontos(bool cos = false) {
		for (int i = 0; i < changeSequence.Length - 1; i++) {
			Rotate(changeSequence[i].transform, changeSequence[i + 1].transform, cos);
		}
		// The last point has no next one, so it turns toward the one before it; at least two
		// points are needed.
		Rotate(changeSequence[changeSequence.Length - 1].transform, changeSequence[changeSequence.Length - 2].transform, cos);
	}

	void Rotate(Transform trnObj1, Transform trnObj2, bool cos) {
		// formula cos(alfa) = AdjacenteCateto / hipotenusa
		// então precisamos calcular o arco cosseno
		// para determinar o angulo alfa
		Quaternion q = Quaternion.identity;

		// In cos mode the angle is acos(dx/distance), negated when the next point is lower, giving
		// -180 to 180; e.g. the next point at (1,1) from the first gives acos(0.707) = 45. The
		// other mode uses asin of the reversed dx, limited to -90 to 90. Both truncate to whole
		// degrees.
		if (cos) {
			float t = (trnObj2.position.x - trnObj1.position.x) / Vector3.Distance(trnObj1.position, trnObj2.position);
			float n = Mathf.Rad2Deg * Mathf.Acos(t);
			if (trnObj2.position.y < trnObj1.position.y) {
				n *= -1;
			}
			q = Quaternion.Euler(Vector3.forward * (int)n);
		} else {
			float t = (trnObj1.position.x - trnObj2.position.x) / Vector3.Distance(trnObj1.position, trnObj2.position);
			float n = Mathf.Rad2Deg * Mathf.Asin(t);
			q = Quaternion.Euler(Vector3.forward * (int)n);
		}

		// The child line is lifted to the parent while rotating, keeping its world pose, and is
		// then reattached.
		LineRenderer line = trnObj1.GetComponentInChildren<LineRenderer>();
		if (line) {
			line.transform.SetParent(trnObj1.parent);
		}

		trnObj1.localRotation = q;

		if (line) {
			line.transform.SetParent(trnObj1);
		}
	}

	IEnumerator ReadSequence() {
		_count = changeSequence.Length;
		_reading = true;
		_waitingForFirst = _startDraw = false;
		TestSequence();
		_firstId = _currentId;
		while (_reading) {
			if (Input.GetMouseButton(0)) {
				if (_waitingForFirst && changeSequence[_firstId].Active) {
					SetState(true);
				}

				if (!changeSequence[_currentId].Active) {
					TestSequence();
				}
			} else {
				SetState(false);
			}
			yield return null;
		}
	}

	void Finish(bool wasCorrect) {
		Finished = true;
		for (int i = 0; i < changeSequence.Length; i++) {
			changeSequence[i].SetState(wasCorrect);
		}
		// A correct result disables the component so Update stops; a wrong one leaves it enabled
		// for a retry.
		enabled = !wasCorrect;
	}

	IEnumerator CallForFinish(bool state) {
		yield return TimeController.WaitForSeconds(.2f);
		finishAlert(state);
	}

	void SetState(bool? correct) {
		_reading = false;
		if (correct.HasValue) {
			if (correct.Value) {
				StartCoroutine(CallForFinish(true));
			} else {
				finishAlert(false);
			}
		} else {
			Finished = false;
			for (int i = 0; i < changeSequence.Length; i++) {
				changeSequence[i].Reset();
			}
		}
	}

	public void RegistarSequencia() {
		changeSequence = GetComponentsInChildren<ChangeOnMouseOver>().OrderBy(x => x.Id).ToArray();
	}

	public void LimparSequencia() {
		var list = GetComponentsInChildren<ChangeOnMouseOver>().OrderBy(x => x.Id).ToList();
		DestroyImmediate(list[list.Count - 1].gameObject);
		list.RemoveAt(list.Count - 1);
		changeSequence = list.ToArray();
	}
}
