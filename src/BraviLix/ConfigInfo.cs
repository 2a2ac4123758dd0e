using System;

namespace BraviLix
{
    /// <summary>
    /// 配置项，由JsonEngine保存为config.ini
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>
        /// 开机启动
        /// </summary>
        public bool _startup;

        /// <summary>
        /// 桌面快捷方式
        /// </summary>
        public bool _desktop;
    }
}
