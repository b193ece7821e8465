/// <summary>
/// 界面按钮回调
/// </summary>
public delegate void OrderCallback();

public delegate void OrderCallbackWithParam<T>(T param);

/// <summary>
/// NotifyManager 的消息回调
/// </summary>
public delegate void Notification(object param);
