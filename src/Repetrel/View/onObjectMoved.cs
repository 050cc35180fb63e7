namespace Repetrel.View
{
    /// <summary>
    /// event for when an object is moved
    /// </summary>
    /// <param name="dx"></param>
    /// <param name="dy"></param>
    public delegate void onObjectMoved(float dx, float dy);

    /// <summary>
    /// Define the delegate of onObjectSelected event
    /// </summary>
    /// <param name="selModel"></param>
    public delegate void onObjectSelected(Utils.StlObject selModel);
}
