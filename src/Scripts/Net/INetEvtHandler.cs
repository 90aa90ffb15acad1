using System;

/// <summary>
/// socket 连接结果与异常的回调（nErrCode 为 0 表示已连接），在 socket 线程调用
/// </summary>
public interface INetEvtHandler
{
    void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData);
}
