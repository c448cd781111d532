using UnityEngine;
using ObriDor;

namespace ObriDor
{
    /// <summary>
    /// 检测结果状态
    /// </summary>
    public enum CheckStatus
    {
        /// <summary>
        /// 未达标
        /// </summary>
        Miss = 0,

        /// <summary>
        /// 达到标注
        /// </summary>
        Reached = 1,
    }

    /// <summary>
    /// 服务器连接类型
    /// </summary>
    public enum ConnectType
    {
        /// <summary>
        /// Explicit values keep the numbers stable if members are reordered.
        /// </summary>
        TCP = 0,
        UDP = 1,
    }

    /// <summary>
    /// 连接状态
    /// </summary>
    public enum ConnectStatus
    {
        /// <summary>
        /// Any value other than OnLine means there is no usable connection.
        /// </summary>
        OnLine = 0,
        OffLine = 1,
        Error = 2,
    }

    /// <summary>
    /// 客户端回调接口
    /// </summary>
    public interface IBerryPeerListener
    {
        //首次连接
        void OnFristConnect(BerryClient client);

        //Server消息接受
        void OnReceiveHandler(MessageData messageData);

        //Server同步响应
        void OnSyncResponse(BerryClient client);

        //Server下线
        void OnConnectStatusChange(ConnectStatus connectStatus);
    }
}
