/*
 * Dragging the fish to the cat in scene-03 plays the right sound, adds progress 1/2, disables the
 * fish's collider and scales the cat to 1.2, while a carrot dragged there returns to its start,
 * shows the wrong teller and leaves the cat at scale 1.
 */
using UnityEngine;
using Xunit;

public class Scene03Tests : SceneTest
{
    [Fact]
    public void RightFoodIsCollectedAndWrongFoodReturns()
    {
        Play("scene-03", "wait 3.1", "drag Fish Cat", "wait 0.5");
        Assert.Contains("sound: Right", Out.ToString());
        Assert.Contains("progress: 1/2", Out.ToString());
        Assert.False(Find("Fish").GetComponent<Collider>().enabled);
        Assert.Equal(1.2f, Find("Cat").transform.localScale.x, 3);

        var start = Find("Carrot").transform.position;
        Do("drag Carrot Cat", "wait 0.5");
        Assert.Equal(start, Find("Carrot").transform.position);
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.Equal(1f, Find("Cat").transform.localScale.x, 3);
    }
}
