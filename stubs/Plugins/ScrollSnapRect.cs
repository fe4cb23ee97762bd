// Stand-in for the ScrollSnapRect plug-in: a scroller that snaps to one page of its content (its first
// child) at a time. There is no swiping here, so the plug-in's own previous and next buttons page it;
// _lerp is true in the frame it moves to a page, as the plug-in's is while it slides.
using UnityEngine;

public class ScrollSnapRect : MonoBehaviour
{
	public int startingPage = 0;

	public int _currentPage;
	public bool _lerp;

	void Start()
	{
		Init();
	}

	void Update()
	{
		_lerp = false;
	}

	// starts again from the starting page, after the content has changed
	public void Init()
	{
		LerpToPage(startingPage);
	}

	public void NextScreen()
	{
		LerpToPage(_currentPage + 1);
	}

	public void PreviousScreen()
	{
		LerpToPage(_currentPage - 1);
	}

	void LerpToPage(int page)
	{
		int pages = transform.childCount > 0 ? transform.GetChild(0).childCount : 0;
		_currentPage = System.Math.Max(System.Math.Min(page, pages - 1), 0);
		_lerp = true;
	}
}
