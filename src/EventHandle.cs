namespace ImagequalityEngine
{
    /// <summary>
    /// Raised for each parsed request; sender is the client socket.
    /// </summary>
    public delegate void ReSiveMsgEventHandler(object sender, Nova.SiteManager.RecvRequestEventArgs args);

    /// <summary>
    /// 客户端连接事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void NetConnectedEventHandler(object sender, Nova.SiteManager.SiteStatusChangedEventArgs args);

    /// <summary>
    /// 图库文件夹下图片文件重命名事件 
    /// </summary>
    public delegate void RenamedHandle(string filepath, string name);

    /// <summary>
    /// 图库文件夹下新建图片事件 
    /// </summary>
    public delegate void CreatedHandle(string filepath, string name);

    /// <summary>
    ///图库文件夹下图片文件修改事件 
    /// </summary>
    public delegate void ChangedHandle(string filepath, string name);

    /// <summary>
    /// 图库文件夹下图片文件删除事件 
    /// </summary>
    public delegate void DeletedHandle(string filepath, string name);
}
