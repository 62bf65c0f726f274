/// <summary>
/// An ad event reported to the stats server; GameStatADParam maps each to its slot id and action
/// code. unknow is the state of a new GameStatADParam.
/// </summary>
public enum ADEventType
{
    unknow,
    ad_request,
    ad_expose,
    ad_download,
    ad_release_error,
    ad_get_error,
    ad_close,
    ad_download_active,
    ad_download_paused,
    ad_download_failed,
    ad_download_finished,
    ad_installed,
    pre_ad
}
