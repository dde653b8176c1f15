namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// Version details of the app.
    /// </summary>
    public interface IApplicationInformationUtil
    {
        /// <summary>
        /// アプリケーションの内部バージョンを返します
        /// </summary>
        string GetInternalVersion();

        /// <summary>
        /// アプリケーションの内部バージョン(ビルド時に生成されるversionCode)
        /// </summary>
        long GetLongInternalVersion();

        /// <summary>
        /// アプリケーションのバージョンをバージョン名で返します
        /// </summary>
        string GetVersionName();

        /// <summary>
        /// ビルトイン設定か判定する
        /// </summary>
        bool IsDefaultVersion();
    }
}
