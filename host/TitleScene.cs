/*
 * Builds Scene_Title as the editor scene holds it: the title screen, the language menu and the opening
 * cartoon (TitleManager), and the exit window (ESC_Title). Windows the code opens later start inactive.
 */
using UnityEngine;

public static class TitleScene
{
    public static void Build()
    {
        Kit.Begin();
        TitleManager tm = Kit.C<TitleManager>("TitleManager");
        // The TitleManager object holds both the manager and the title music, whose clip is named
        // BGM_Title and set to loop.
        AudioSource bgm = Kit.C<AudioSource>("TitleManager");
        bgm.clip = new AudioClip { name = "BGM_Title" };
        bgm.loop = true;

        Kit.Obj("Canvas");
        tm.Title = Kit.Obj("Title", "Canvas");
        Kit.Txt("TitleText", "Title", "Touch to start");
        Kit.Btn("TitleButton", "Title", tm.TitleButton);

        tm.Menu_Language = Kit.Obj("Menu_Language", "Canvas", false);
        Kit.Txt("LanguageText", "Menu_Language", "Select a language");
        Kit.Btn("SelectEnglish", "Menu_Language", tm.SelectEnglish);
        Kit.Btn("SelectKorean", "Menu_Language", tm.SelectKorean);
        Kit.Btn("SelectPortuguese", "Menu_Language", tm.SelectPortuguese);
        Kit.Btn("Selectspanish", "Menu_Language", tm.Selectspanish);
        Kit.Btn("SelectTaiwan", "Menu_Language", tm.SelectTaiwan);

        tm.Cartoon = Kit.Obj("Cartoon", "Canvas", false);
        // Four cartoon pages, named Cartoon_0 to Cartoon_3, are shared by the page image and the
        // Prev/Next buttons.
        tm.CartoonImgs = new Sprite[4];
        for (int i = 0; i < tm.CartoonImgs.Length; i++)
        {
            tm.CartoonImgs[i] = new Sprite { name = "Cartoon_" + i };
        }
        tm.CartoonPage = Kit.Img("CartoonPage", "Cartoon");
        // The page image starts on the first page, so the cartoon already shows a page when its
        // window is first switched on.
        tm.CartoonPage.sprite = tm.CartoonImgs[0];
        Kit.Btn("CartoonPrev", "Cartoon", tm.CartoonPrev);
        Kit.Btn("CartoonNext", "Cartoon", tm.CartoonNext);
        tm.RefillCoolTime = 10;

        ESC_Title esc = Kit.C<ESC_Title>("ESC_Title");
        esc.EscWindow = Kit.Obj("EscWindow", "Canvas", false);
        Kit.Txt("EscText", "EscWindow", "Quit the game?");
        Kit.Btn("ExitApp", "EscWindow", esc.ExitApp);
        // The cancel button calls no ESC_Title method. It only switches EscWindow off again, the
        // window that ExitApp's window was built as.
        Kit.Btn("EscCancel", "EscWindow", () => esc.EscWindow.SetActive(false));
        Kit.Finish();
    }
}
