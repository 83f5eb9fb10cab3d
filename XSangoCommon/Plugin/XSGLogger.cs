/*
 * Logging front end for the process. A lazily created single instance sends debug text to a bound
 * Logger and routes warnings and errors to optional callbacks. Without a callback, warnings and
 * errors fall back to the Logger's Error. The instance Enable flag gates every output method. The
 * static LogEnable flag is not read by this class; callers such as XSGFormulaHelper check it
 * before building log text.
 */
using System;
using CommonLang.Log;

namespace XSangoCommon.Plugin
{
    public class XSGLogger
    {
        #region 内部属性
        private static XSGLogger mInstance = null;
        /// <summary>
        /// BlankLogger is the default, so logging works before BindLog is called. Passing null to
        /// BindLog leaves no logger, and the next enabled output call then throws
        /// NullReferenceException.
        /// </summary>
        private Logger log = new BlankLogger();
        public Action<string> OnWarning;		//打印警告
        public Action<string> OnError;	//打印错误
        private bool enable = true;
        private static bool mLogEnable = true;
        #endregion

        #region 外部接口

        /// <summary>
        /// 是否允许调试信息输出
        /// </summary>
        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
            }
        }

        public static bool LogEnable
        {
            get
            {
                return mLogEnable;
            }
            set
            {
                mLogEnable = value;
            }
        }

        private XSGLogger()
        {
            mInstance = this;
        }

        public static XSGLogger GetInstance()
        {
            // Creates the instance on first use; the private constructor stores itself in
            // mInstance.
            if (mInstance == null)
            {
                new XSGLogger();
            }

            return mInstance;
        }

        /// <summary>
        /// 实例
        /// </summary>
        public static XSGLogger Instance
        {
            get
            {
                return GetInstance();
            }
        }

        /// <summary>
        /// 绑定日志对象
        /// </summary>
        /// <param name="logger"></param>
        public void BindLog(Logger logger)
        {
            log = logger;
        }

        /// <summary>
        /// 绑定警告和错误
        /// </summary>
        /// <param name="OnLogWarning"></param>
        /// <param name="OnLogError"></param>
        public void BindWaringError(Action<string> OnLogWarning = null, Action<string> OnLogError = null)
        {
            // Both callbacks are replaced together, so binding only one clears the other. Leaving
            // both at their null defaults restores the Logger fallback.
            OnWarning = OnLogWarning;
            OnError = OnLogError;
        }

        /// <summary>
        /// 输出调试日志
        /// </summary>
        /// <param name="content">日志内容</param>
        /// <param name="args">格式化参数</param>
        public void Log(string content, params object[] args)
        {
            // String.Format runs before the Enable check, so the formatting cost is paid even when
            // output is off.
            Log(String.Format(content, args));
        }

        /// <summary>
        /// 输出调试日志
        /// </summary>
        /// <param name="content">日志内容</param>
        public void Log(string content)
        {
            if (!Enable)
                return;
            log.Log(content);
        }

        /// <summary>
        /// 输出警告日志
        /// </summary>
        /// <param name="content">日志内容</param>
        /// <param name="args">格式化参数</param>
        public void LogWarning(string content, params object[] args)
        {
            LogWarning(String.Format(content, args));
        }

        /// <summary>
        /// 输出警告日志
        /// </summary>
        /// <param name="content">日志内容</param>
        public void LogWarning(string content)
        {
            if (!Enable)
                return;
            if (OnWarning != null)
                OnWarning(content);
            else
            {
                // A warning with no callback is written through Error, the same level used for
                // errors.
                log.Error(content);
            }
        }

        /// <summary>
        /// 输出错误日志
        /// </summary>
        /// <param name="content">日志内容</param>
        /// <param name="args">格式化参数</param>
        public void LogError(string content, params object[] args)
        {
            LogError(String.Format(content, args));
        }

        /// <summary>
        /// 输出错误日志
        /// </summary>
        /// <param name="content">日志内容</param>
        public void LogError(string content)
        {
            if (!Enable)
                return;
            if (OnError != null)
                OnError(content);
            else
            {
                log.Error(content);
            }
        }

        #endregion
    }
}
