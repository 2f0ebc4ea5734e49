/*
 * Holds gesture templates loaded from XML and matches a recorded stroke against them with the
 * point-cloud recognizer. Init must run before Recognize: it parses every XML asset of every item
 * into the training set, then drops that item's XML array. StartRecording, UpdateRecording and
 * Recognize form the cycle for one stroke.
 */
using PDollarGestureRecognizer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GestureItem {
	public string name;
	public Sprite sprGesture;
	public TextAsset[] xmlGesture;
}

public class GesturesHolder : MonoBehaviour {
	public GestureItem[] gestureItens;

	List<Gesture> _trainingSet = new List<Gesture>();
	List<Point> _points = new List<Point>();
	Vector2 _prevMP;
	public Text txtMessage;
	string _message;

	public void Init() {
		for (int i = 0; i < gestureItens.Length; i++) {
			for (int j = 0; j < gestureItens[i].xmlGesture.Length; j++) {
				_trainingSet.Add(GestureIO.ReadGestureFromXML(gestureItens[i].xmlGesture[j].text));
			}
			gestureItens[i].xmlGesture = null;
		}
	}

	public void StartRecording(Vector2 position) {
		_points.Clear();
		_prevMP = position;
	}

	public void UpdateRecording(Vector2 position) {
		// Points within 4 units of the last kept one are dropped; the start position is only a
		// reference and is not stored, and y is negated.
		if (Vector2.Distance(position, _prevMP) > 4f) {
			_points.Add(new Point(position.x, -position.y, 0));
			_prevMP = position;
		}
	}

	public bool? Recognize(string patternExpected) {
		if (_points.Count < 6) {
			// fail to record
			if (txtMessage) {
				txtMessage.text = "_points.Count < 6";
			}
			return null;
		}

		var candidate = new Gesture(_points.ToArray(), string.Empty);
		var resultList = PointCloudRecognizer.Classify(candidate, _trainingSet.ToArray());
		resultList = resultList.OrderByDescending(x => x.Score).ToList();
		_message = string.Empty;
		for (var i = 0; i < resultList.Count; i++) {
			_message += resultList[i].PatternName + " " + resultList[i].Score.ToString("0.00") + "\n";
		}
		if (txtMessage) {
			txtMessage.text = _message;
		}
		// success if the gesture matches with the expected one
		var firstResult = resultList[0];
		// Matching is a case-insensitive substring test; a second-place match still counts when
		// its score trails the top by under 0.025, e.g. 0.80 against 0.79 gives 0.01 and succeeds.
		if (firstResult.PatternName.ToLower().Contains(patternExpected.ToLower())) {
			return true;
		} else if (resultList.Count > 1) {
			var secondResult = resultList[1];
			if (secondResult.PatternName.ToLower().Contains(patternExpected.ToLower())) {
				var delta = firstResult.Score - secondResult.Score;
				if (delta < .025f) {
					return true;
				}
			}
		}

		return false;
	}
}
