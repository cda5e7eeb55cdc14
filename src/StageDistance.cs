/*
 * Shows the stage's progress bar. It registers itself with StageController in Awake and stays
 * hidden until Show, which stores the finish distance and resets the AI pin counter. Gate markers
 * are spaced across the _Left to _Right width, AI pins start at _Left, and Crash shows a crash
 * text for 3.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class StageDistance : MonoBehaviour {
	[Header("Player")]
	[SerializeField]	
	public Transform _Progress;
	[SerializeField]	
	public Transform _Left;
	[SerializeField]
	public Transform _Right;
	
	[SerializeField]
	public GameObject _MidPoint;
	
	[SerializeField]
	private GameObject CrashText;
	
	[SerializeField]
	protected SpriteRenderer avatar;

	[Header("AI")]
	public AIPin pinAI;
	public Color color1;
	public Color color2;
	public Color color3;
	public Color color4;
		
	private float finishDistance;	
	public int pinAICount = 1;
	
	void Awake() {		
		StageController.RegisterDistanceController(this);

		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		// Crash is detached from PlayerCarControl.CrashAction whenever the bar is disabled.
		PlayerCarControl.CrashAction -= Crash;
	}

	public void Crash()
	{
		StartCoroutine("CrashIE");
		// Both the timer and the coroutine hide the text and reset its position; the coroutine
		// cancels the timer when it completes.
		Invoke("CrashIEEnd", 3.5f);
	}

	private IEnumerator CrashIE()
	{
		float amount = 0;
		float time = 3.5f;
		float t = 0;
		CrashText.SetActive(true);
		while (t<=time)
		{
			CrashText.transform.localRotation = Quaternion.Euler(Random.insideUnitSphere * amount);
				t += Time.deltaTime;
				yield return null;
		}
		CrashText.SetActive(false);
		CrashText.transform.localPosition = new Vector3(0,0,-1);
		CancelInvoke("CrashIEEnd");
		
	}
	
	public AIPin CreateAIPin(string avatarNameFile) {
		// The counter is raised before use, so after Show the first pin gets color2, the next
		// color3, then color4, and any later pin color1. Each pin's z is 2 units lower than the
		// last.
		pinAICount += 1;
		
		AIPin pin = Instantiate(pinAI, Vector3.zero, Quaternion.identity);
		pin.gameObject.SetActive(true);
		pin.transform.SetParent(transform);
		pin.transform.localPosition = Vector3.zero;
		
		pin.pivot.transform.position = new Vector3(_Left.position.x, _Left.position.y, pin.transform.position.z - 2*pinAICount);
		
		Sprite[] sprites  = Resources.LoadAll<Sprite>("Avatar");
		
		// Single throws unless exactly one sprite under Resources/Avatar has this name.
		Sprite sprite = sprites.Single( s => s.name == avatarNameFile);		
		
		pin.avatar.sprite =sprite;
		
		Color c = color1;
		if(pinAICount == 2)
			c = color2;
		if(pinAICount == 3)
			c = color3;
		if(pinAICount == 4)
			c = color4;
		
		pin.SetColor(c);

		return pin;
	}


	private void CrashIEEnd()
	{
		CrashText.SetActive(false);
		CrashText.transform.localPosition = new Vector3(0, 0, -1);
	}
	
	public void Show(float _FinishDistance = 0) {
		pinAICount = 1;
		finishDistance = _FinishDistance;
		
		gameObject.SetActive(true);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	public void SetMidPoints(float stageDistance, float[] gatesDistances) {
		float segmentWidth = _Right.position.x - _Left.position.x;
		
		for (int i = 0; i < gatesDistances.Length; i++) {
			GameObject midPoint = Instantiate(_MidPoint);
			midPoint.transform.parent = transform;
			// Markers sit at the gate's fraction of the bar width: a width of 10 and a gate at
			// 1500 of 3000 give x 5.
			midPoint.transform.localPosition = new Vector3(segmentWidth*gatesDistances[i]/stageDistance,0,-3) + new Vector3(0,16.2f,0);
			midPoint.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
			midPoint.SetActive(true);
		}
	}
	
	public void SetProgress(float percent) {
		_Progress.transform.localScale = new Vector3(percent, 1, 1);
	}
	
	public void SetProgressDistance(float distance) {
		_Progress.transform.localScale = new Vector3(distance / finishDistance, 1, 1);
	}
}
