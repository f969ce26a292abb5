namespace DorveTra.CommonControls
{
    /// <summary>
    /// Handler for a change notification that carries only the sender, with no event arguments.
    /// </summary>
    public delegate void ClassChangedEventHandler(object sender);
}
