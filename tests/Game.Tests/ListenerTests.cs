/*
 * Checks that PointerClickListener.Get keeps a single component on an object, and that a click
 * hands the listener the arguments from the latest Get.
 */
using ElreVik.Listener;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ListenerTests
{
    [Fact]
    public void ClickSentToObjectRunsItsListenerOnceWithTheLatestArguments()
    {
        PlayerLoop.Reset();
        GameObject button = new GameObject("button");
        PointerClickListener.Get(button, "first");
        PointerClickListener listener = PointerClickListener.Get(button, "second", 2);
        object[] seen = null;
        int calls = 0;
        listener.OnPointerClickListener = (data, objs) => { calls++; seen = objs; };

        ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        // The second Get reused the first component instead of adding another.
        Assert.Single(button.GetComponents<PointerClickListener>());
        Assert.Equal(1, calls);
        Assert.Equal(new object[] { "second", 2 }, seen);
    }
}
