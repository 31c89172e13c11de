/// <summary>
/// 汎用パラメータローダ (OBMEREX_Param_Loader)
/// </summary>
public interface OBMEREX_IParam_Loader
{
}
