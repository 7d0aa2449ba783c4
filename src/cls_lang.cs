/*
 * Chooses the interface text from a fixed set of languages, once, when a cls_lang is constructed.
 * The constructor asks Windows for the user's default UI language. It formats that value as a
 * four-character lowercase hex string and passes it to my_get_lang_string, which writes one full
 * set of strings into the cls_lan_string in m_lan_str. If that lookup throws, the constructor
 * retries with "0400", which yields English, and any ID not in the table also gets English.
 * Callers read the result through m_lan_str.
 */
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Media;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Security;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Window = System.Windows.Window;

namespace MainDialog
{
  public class cls_lang
  {
    /// <summary>
    /// Filled in place, not replaced; every branch of my_get_lang_string assigns the same twelve
    /// fields, so none keeps a value from an earlier call.
    /// </summary>
    public cls_lan_string m_lan_str;

    /// <summary>
    /// Win32 call returning the current user's UI language identifier, a 16-bit value received here
    /// as an int.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll ")]
    public extern static int GetUserDefaultUILanguage();

    public string m_lanID = ("0400");  //default English

    public cls_lang() 
    {
      try
      {
        // Created before the Win32 call so the branch chosen later has an object to write into.
        m_lan_str = new cls_lan_string();                  
        // Formats as eight lowercase hex digits and keeps the last four: 1033 becomes "00000409",
        // then "0409". Lowercase matters because the branch tests use exact, case-sensitive
        // equality against IDs such as "0c09" and "040c".
        string strGetDefault =  GetUserDefaultUILanguage().ToString("x8").Substring(4, 4);

        // An ID that no branch lists, such as "0809", falls through to the final else and gets
        // English.
        my_get_lang_string(strGetDefault);
      }
      catch (Exception)
      {
        // Reached when any step above throws; "0400" matches the first branch.
        my_get_lang_string("0400");
      }

    }

    /// <summary>
    /// Walks the if/else chain from top to bottom and fills m_lan_str from the first branch whose
    /// ID equals p_ID; an ID matching none, including null or empty, takes the final else.
    /// </summary>
    private void my_get_lang_string(string p_ID)
    {
      // English
      if ((p_ID == "0400") || 
          (p_ID == "0409") ||
          (p_ID == "0c09") ||
          (p_ID == "1009"))
      {
        // English text, shared by "0400" and three more IDs.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Powered by BRIVERIA";
        m_lan_str.m_ShowDesktop = "Show Desktop";
        m_lan_str.m_DropFileHere = "Drop Files Here";
        m_lan_str.m_Settings = "Settings";
        m_lan_str.m_SlideShow = "Slideshow";
        m_lan_str.m_AutoPlay = "Auto Play";

        m_lan_str.m_ON = "On";
        m_lan_str.m_OFF = "Off";

        m_lan_str.m_TransitionTime = "Transition Time";
        m_lan_str.m_second = "sec";

        m_lan_str.m_AnimatedCover = "Animated Cover";
        m_lan_str.m_CoverOptions = "Cover Options";

      }
      else if (p_ID == "0404") // Traditional Chinese
      {
        // Only the text differs between branches; the field names stay the same, so callers need
        // not know which branch ran.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Powered by BRIVERIA";
        m_lan_str.m_ShowDesktop = "返回桌面";
        m_lan_str.m_DropFileHere = "將檔案拖曳至此";
        m_lan_str.m_Settings = "設定";
        m_lan_str.m_SlideShow = "投影片播放";
        m_lan_str.m_AutoPlay = "自動播放";

        m_lan_str.m_ON = "開啟";
        m_lan_str.m_OFF = "關閉";

        m_lan_str.m_TransitionTime = "轉換時間";
        m_lan_str.m_second = "秒";

        m_lan_str.m_AnimatedCover = "動態桌布";
        m_lan_str.m_CoverOptions = "桌布選項";
      }
      else if (p_ID == "0804")
      {
        // Picked only by "0804"; like every branch it sets all twelve fields, so a new field in
        // cls_lan_string needs a line here and in each other branch.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Powered by BRIVERIA";
        m_lan_str.m_ShowDesktop = "返回桌面";
        m_lan_str.m_DropFileHere = "将文件拖曳至此";
        m_lan_str.m_Settings = "设置";
        m_lan_str.m_SlideShow = "幻灯片播放";
        m_lan_str.m_AutoPlay = "自动播放";

        m_lan_str.m_ON = "开启";
        m_lan_str.m_OFF = "关闭";

        m_lan_str.m_TransitionTime = "转换时间";
        m_lan_str.m_second = "秒";

        m_lan_str.m_AnimatedCover = "动态墙纸";
        m_lan_str.m_CoverOptions = "墙纸选项";
      }
      else if (p_ID == "040c")
      {
        // French text; "040c" matches only because the constructor formats in lowercase.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Optimisé par BRIVERIA";
        m_lan_str.m_ShowDesktop = "Afficher le Bureau";
        m_lan_str.m_DropFileHere = "Glisser vos fichiers ici";
        m_lan_str.m_Settings = "Paramètres";
        m_lan_str.m_SlideShow = "Diaporama";
        m_lan_str.m_AutoPlay = "Lecture automatique";

        m_lan_str.m_ON = "Activer";
        m_lan_str.m_OFF = "Désactiver";

        m_lan_str.m_TransitionTime = "Délai de transition";
        m_lan_str.m_second = "sec";

        m_lan_str.m_AnimatedCover = "Fond d'écran animé";
        m_lan_str.m_CoverOptions = "Options";
      }
      else if (p_ID == "0407")
      {
        // German text for "0407"; m_second is the full word here rather than an abbreviation.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Powered by BRIVERIA";
        m_lan_str.m_ShowDesktop = "Desktop anzeigen";
        m_lan_str.m_DropFileHere = "Dateien hier ablegen";
        m_lan_str.m_Settings = "Einstellungen";
        m_lan_str.m_SlideShow = "Diashow";
        m_lan_str.m_AutoPlay = "Automatische Wiedergabe";

        m_lan_str.m_ON = "Ein";
        m_lan_str.m_OFF = "Aus";

        m_lan_str.m_TransitionTime = "Übergangszeit";
        m_lan_str.m_second = "Sekunden";

        m_lan_str.m_AnimatedCover = "Animiertes Hintergrundbild";
        m_lan_str.m_CoverOptions = "Optionen für Hintergrundbild";
      }
      else if (p_ID == "0c0a")
      {
        // Spanish text matched only by "0c0a"; a near miss such as "080a" still falls through to
        // English.
        m_lan_str.m_PoweredByBRIVERIA = "2012 con tecnología BRIVERIA";
        m_lan_str.m_ShowDesktop = "Mostrar escritorio";
        m_lan_str.m_DropFileHere = "Arrastrar archivos aquí";
        m_lan_str.m_Settings = "Configuración";
        m_lan_str.m_SlideShow = "Presentación de diapositivas";
        m_lan_str.m_AutoPlay = "Reproducción automática";

        m_lan_str.m_ON = "Activada";
        m_lan_str.m_OFF = "Desactivada";

        m_lan_str.m_TransitionTime = "Tiempo de transacción";
        m_lan_str.m_second = "s";

        m_lan_str.m_AnimatedCover = "Tapa animada";
        m_lan_str.m_CoverOptions = "Opciones de tapa";
      }
      else if ((p_ID == "0416")||
               (p_ID == "0816"))
      {
        // Portuguese text, given identically to both "0416" and "0816".
        m_lan_str.m_PoweredByBRIVERIA = "2012 Com tecnologia BRIVERIA";
        m_lan_str.m_ShowDesktop = "Mostrar ambiente de trabalho";
        m_lan_str.m_DropFileHere = "Largue os ficheiros aqui";
        m_lan_str.m_Settings = "Definições";
        m_lan_str.m_SlideShow = "Apresentação de diapositivos";
        m_lan_str.m_AutoPlay = "Reproduzir automaticamente";

        m_lan_str.m_ON = "Activado";
        m_lan_str.m_OFF = "Desactivado";

        m_lan_str.m_TransitionTime = "Tempo de transição";
        m_lan_str.m_second = "seg";

        m_lan_str.m_AnimatedCover = "Tampa animada";
        m_lan_str.m_CoverOptions = "Opções da tampa";
      }
      else if (p_ID == "0412")
      {
        // Korean text for "0412"; no ID appears in two tests, so the order of the branches does
        // not change which one is chosen.
        m_lan_str.m_PoweredByBRIVERIA = "2012 년 BRIVERIA 제공";
        m_lan_str.m_ShowDesktop = "바탕화면 표시";
        m_lan_str.m_DropFileHere = "파일을 여기로 끌어서 놓으십시오";
        m_lan_str.m_Settings = "설정";
        m_lan_str.m_SlideShow = "슬라이드쇼";
        m_lan_str.m_AutoPlay = "자동 재생";

        m_lan_str.m_ON = "켜짐";
        m_lan_str.m_OFF = "꺼짐";

        m_lan_str.m_TransitionTime = "전환 시간";
        m_lan_str.m_second = "초";

        m_lan_str.m_AnimatedCover = "애니메이션 표지";
        m_lan_str.m_CoverOptions = "표지 옵션";
      }
      else if (p_ID == "0411")
      {
        // Japanese text for "0411"; m_ON and m_OFF stay in Latin letters.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Powered by BRIVERIA";
        m_lan_str.m_ShowDesktop = "デスクトップを表示";
        m_lan_str.m_DropFileHere = "ファイルをここにドロップ";
        m_lan_str.m_Settings = "設定";
        m_lan_str.m_SlideShow = "スライドショー";
        m_lan_str.m_AutoPlay = "自動再生";

        m_lan_str.m_ON = "ON";
        m_lan_str.m_OFF = "OFF";

        m_lan_str.m_TransitionTime = "切り替え間隔";
        m_lan_str.m_second = "秒";

        m_lan_str.m_AnimatedCover = "動画の壁紙";
        m_lan_str.m_CoverOptions = "壁紙オプション";
      }
      else if (p_ID == "0410")
      {
        // Italian text for "0410", reusing the English On and Off words.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Powered by BRIVERIA";
        m_lan_str.m_ShowDesktop = "Mostra desktop";
        m_lan_str.m_DropFileHere = "Trascina file qui";
        m_lan_str.m_Settings = "Impostazioni";
        m_lan_str.m_SlideShow = "Presentazione";
        m_lan_str.m_AutoPlay = "Auto-play";

        m_lan_str.m_ON = "On";
        m_lan_str.m_OFF = "Off";

        m_lan_str.m_TransitionTime = "Durata transizione";
        m_lan_str.m_second = "sec";

        m_lan_str.m_AnimatedCover = "Sfondo animato";
        m_lan_str.m_CoverOptions = "Opzioni sfondo";
      }
      else if (p_ID == "0419") //Russian
      {
        // Only "0419" reaches this branch; an unlisted ID such as "0415" gets the English default.
        m_lan_str.m_PoweredByBRIVERIA = "2012 сделано в BRIVERIA";
        m_lan_str.m_ShowDesktop = "Показать рабочий стол";
        m_lan_str.m_DropFileHere = "Перетащите файлы сюда";
        m_lan_str.m_Settings = "Настройки";
        m_lan_str.m_SlideShow = "Слайд-шоу";
        m_lan_str.m_AutoPlay = "Автозапуск";

        m_lan_str.m_ON = "Вкл";
        m_lan_str.m_OFF = "Откл";

        m_lan_str.m_TransitionTime = "Время перехода";
        m_lan_str.m_second = "сек";

        m_lan_str.m_AnimatedCover = "Анимированные обои";
        m_lan_str.m_CoverOptions = "Опции анимированных обоев";
      }
      else if ((p_ID == "0401") ||
               (p_ID == "2001") ||
               (p_ID == "0c01"))
      {
        // Arabic text, shared by "0401", "2001" and "0c01".
        m_lan_str.m_PoweredByBRIVERIA = "2012 بدعم من BRIVERIA";
        m_lan_str.m_ShowDesktop = "إظهار سطح المكتب";
        m_lan_str.m_DropFileHere = "أسقط الملفات هنا";
        m_lan_str.m_Settings = "الإعدادات";
        m_lan_str.m_SlideShow = "عرض الشرائح";
        m_lan_str.m_AutoPlay = "تشغيل تلقائي";

        m_lan_str.m_ON = "تشغيل";
        m_lan_str.m_OFF = "إيقاف";

        m_lan_str.m_TransitionTime = "وقت الانتقال";
        m_lan_str.m_second = "ثوانٍ";

        m_lan_str.m_AnimatedCover = "غطاء متحرك";
        m_lan_str.m_CoverOptions = "خيارات الغطاء";
      }
      else
      {
        // Default for any ID no branch names; it repeats the English branch word for word, so
        // English edits must be made in both places.
        m_lan_str.m_PoweredByBRIVERIA = "2012 Powered by BRIVERIA";
        m_lan_str.m_ShowDesktop = "Show Desktop";
        m_lan_str.m_DropFileHere = "Drop Files Here";
        m_lan_str.m_Settings = "Settings";
        m_lan_str.m_SlideShow = "Slideshow";
        m_lan_str.m_AutoPlay = "Auto Play";

        m_lan_str.m_ON = "On";
        m_lan_str.m_OFF = "Off";

        m_lan_str.m_TransitionTime = "Transition Time";
        m_lan_str.m_second = "sec";

        m_lan_str.m_AnimatedCover = "Animated Cover";
        m_lan_str.m_CoverOptions = "Cover Options";
      }
    }
  }
}
