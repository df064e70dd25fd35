/*
 * Snaps a vertical scroll list to an item edge after the user lets go. Update tracks scrollbar
 * speed and drag direction. Once the press is released and the speed drops below 0.3 per second,
 * AutoPickItem picks an item index and PickItem turns it into a target offset, the summed heights
 * of the earlier items. Update then eases the content toward that offset each frame until the next
 * press.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPickRow : MonoBehaviour
{
	public RectTransform rectContent;
	public RectTransform[] itemOnContent;
	public Scrollbar scrollBar;
	public ScrollRect scrollView;
	public RectTransform viewPort;

	private Vector3 targetPickting;
	private bool up;
	private bool isChange;
	private bool isPicked;


	private float lastValue;
	private float sizeOfView;
	private float verlocityScb;

	// Use this for initialization
	void Start ()
	{
		lastValue = scrollBar.value;
		targetPickting = Vector3.zero;
		sizeOfView = viewPort.rect.height;
	}
	
	// Update is called once per frame
	void Update ()
	{
		verlocityScb = (scrollBar.value - lastValue) / Time.deltaTime;
		lastValue = scrollBar.value;
		if (Input.GetMouseButtonDown(0))
		{
			isPicked = false;
		}
		if (Input.GetMouseButton(0))
		{
			if (verlocityScb != 0)
			{
				up = verlocityScb > 0;
			}
			// While the button is held, nothing snaps or eases.
			return;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			isChange = true;
		}
		if (isChange && Mathf.Abs(verlocityScb) < 0.3f)
		{
			AutoPickItem();
		}
		if (isPicked)
		{
			rectContent.anchoredPosition = Vector3.Lerp(rectContent.anchoredPosition, targetPickting, 3f * Time.deltaTime);
		}
	}

	public void AutoPickItem()
	{
		if (isPicked)
		{
			return;
		}
		scrollView.StopMovement();
		if (scrollBar.value == 1)
		{
			PickItem(0);
			return;
		}
		else if (scrollBar.value == 0)
		{
			// Starting from the last item, active heights are subtracted from the view height:
			// with a 500-high view and five 200-high items, the total goes negative at item 2, so
			// item 3 is picked.
			float heightLeft = sizeOfView;
			for (int i = itemOnContent.Length - 1; i >= 0; i--)
			{
				if (itemOnContent[i].gameObject.activeInHierarchy)
				{
					heightLeft -= itemOnContent[i].rect.height;
				}
				
				if (heightLeft < 0)
				{
					PickItem(i + 1);
					return;
				}
			}
			PickItem(0);
			return;
		}

		// With 200-high items and the content at y 250, item 1 holds the top; a rising value picks
		// it (target 200), otherwise item 2 is picked (target 400).
		if (up)
		{
			if (scrollBar.value != 1)
			{
				float itemTarget = 0;
				for (int i = 0; i < itemOnContent.Length; i++)
				{
					itemTarget += itemOnContent[i].rect.height;
					if (rectContent.anchoredPosition.y < itemTarget)
					{
						PickItem(i);
						return;
					}
				}
			}
		}
		else
		{
			float itemTarget = 0;
			for (int i = 0; i < itemOnContent.Length; i++)
			{
				itemTarget += itemOnContent[i].rect.height;
				if (rectContent.anchoredPosition.y < itemTarget)
				{
					PickItem(i + 1);
					return;
				}
			}
		}
	}

	public void PickItem(int index)
	{
		float sum = 0;
		for (int i = 0; i < itemOnContent.Length; i++)
		{
			if (i < index)
			{
				sum += itemOnContent[i].rect.height;
			}
			else
			{
				break;
			}
		}
		targetPickting = new Vector3(rectContent.anchoredPosition.x, sum);
		isPicked = true;
	}
}
