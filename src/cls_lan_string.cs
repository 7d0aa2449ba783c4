namespace MainDialog
{
  /// <summary>
  /// The label set that cls_lang fills for one language.
  /// </summary>
  public class cls_lan_string
  {
    public string m_PoweredByBRIVERIA;
    public string m_ShowDesktop;
    public string m_DropFileHere;
    public string m_Settings;
    public string m_SlideShow;
    public string m_AutoPlay;
    public string m_ON;
    public string m_OFF;
    public string m_TransitionTime;
    public string m_second;
    public string m_AnimatedCover;
    public string m_CoverOptions;
  }
}
