/*
 * Redeems a typed code: submitCode starts a request through KCDKey, Update polls it, and
 * redeemCompleted shows either the error or the granted item. textChanged keeps the hint visible
 * only while the input is empty.
 */
using UnityEngine;

public class exchangeActivity : MonoBehaviour {
	public UILabel hintLabel;
	public GameObject inputControl;
	
	private UIInput theInput;
	
	private IAsync asyncControl;
	
	// Use this for initialization
	void Start () {
		theInput = inputControl.GetComponent <UIInput> ();
		// Every edit of the field calls textChanged.
		EventDelegate.Add(theInput.onChange, this.textChanged);
	}
	
	// Update is called once per frame
	void Update () {
		// Clearing asyncControl after the call means each result is handled once.
		if (asyncControl != null && asyncControl.isDone) {
			this.redeemCompleted();
			asyncControl = null;
		}
	}
	
	public void submitCode(){
		string CDkey = theInput.text;
		
		// An empty code shows a prompt and sends nothing.
		if (CDkey.Length == 0) {
			InfoWidget.instance.Open("您还没有输入兑换码，请先输入哦！");	
		} else {
			LoadingWidget.instance.Open();
			
			asyncControl = KCDKey.Instance.GetCDKeyResultAsync(CDkey);
		}
	}
	
	void textChanged(){
		string curText = theInput.text;
		
		if (curText.Length > 0) {
			hintLabel.gameObject.SetActive(false);
		}
		else
			hintLabel.gameObject.SetActive(true);
	}
	
	void redeemCompleted(){
		LoadingWidget.instance.Close();
		
		// A non-empty error string is shown as it is; otherwise the item count and name held by
		// KCDKey are shown as the reward.
		if (!string.IsNullOrEmpty(KCDKey.Instance.error)) {
			InfoWidget.instance.Open(KCDKey.Instance.error);
		} else {
			
			print(KCDKey.Instance.error);
			print(KCDKey.Instance.itemCount);
			print(KCDKey.Instance.itemName);
			
			ExchangeSuccWidget.instance.Open(KCDKey.Instance.itemCount, KCDKey.Instance.itemName);	
		}
	}
}
