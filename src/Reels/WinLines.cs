using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core.Animation;
using RENNONEX.Core.Widgets;
using RENNONEX.Core.Sound;
using RENNONEX.Core.Timer;
using RENNONEX.Core.Interfaces;
using Fruits.Logic;
using Fruits.Objects;
using Fruits.Widgets;
using Fruits.EventArgs;

namespace Fruits.Reels
{
    /// <summary>
    /// Diese Widget ist für die Anzeige der WinLines zuständig
    /// </summary>
    public class WinLines : Widget
    {
        /// <summary>
        /// Event welches ausgelöst wird, wenn das Losspielen des
        /// Gewinntons angestossen wurde.
        /// </summary>
        public event EventHandler OnPlayWin;

        /// <summary>
        /// die Liste der Winlines
        /// </summary>
        private List<WinLine> items;
        /// <summary>
        /// die Liste die für das zeichnen angelegt wird
        /// </summary>
        private List<WinLine> drawList;
        /// <summary>
        /// das Slotmachine Element
        /// </summary>
        private Slotmachine slotmachine;
        /// <summary>
        /// eine Liste der celon minimal Gewinn genügenden Gewinnlinien
        /// </summary>
        private List<PayLine> winLines;
        /// <summary>
        /// In dieser Klasse sind alle WinningInfos der aktuellen Runde enthalten
        /// </summary>
        private PayLines payLines;
        /// <summary>
        /// Der Animator der die einzelnne Winningsymbole anzeigt/versteckt
        /// </summary>
        private SlotAnimations slotAnimator;
        /// <summary>
        /// der index der einzelnen Linien die angezeigt wird
        /// </summary>
        private int lineIndex;
        /// <summary>
        /// gibt bei true an, das die winlines anzeige nicht abgeschlossen ist
        /// </summary>
        private bool active;
        /// <summary>
        /// gibt bei true an, das es eine Schleife ist, in der die Linien angezeigt werden
        /// </summary>
        private bool loop;
        /// <summary>
        /// gibt bei true an, das die schleife abgearbeitet ist und nicht oft wiederholt wird
        /// </summary>
        private bool noLooping;
        /// <summary>
        /// gibt bei true an, das die Linien alle durchgelaufen sind und die Zusammenfasung angezeigt wird
        /// </summary>
        private bool summary;
        /// <summary>
        /// gibt bei true an, dass die animation / schleife an der mindestzeit fertig sind.
        /// diese sind aber noch nicht gelaufen
        /// </summary>
        private bool finished;
        /// <summary>
        /// gibt bei true an, das die angezeigten winlines abgebrochen werden sollen
        /// </summary>
        private bool aborted;
        /// <summary>
        /// gibt bei true an, dass ein abbruch der animaiton angestossen wurde
        /// </summary>
        private bool abortFinished;
        /// <summary>
        /// der name des defaultTimers
        /// </summary>
        private const string timerName = "winline_duration";
        /// <summary>
        /// der Name des Timers für das ende der Animation
        /// </summary>
        private const string timerFinished = "winline_finished";

        /// <summary>
        /// Objekt für die Tonwiedergabe für die Wins
        /// </summary>
        private WinSound winSound;

        /// <summary>
        /// Der Timer Manager
        /// </summary>
        protected ITimerController Timers
        {
            get
            {
                return manager.Timer;
            }
        }

        public bool Feature { get; set; } // feature spiel?

        /// <summary>
        /// gespeicherte Sichtbarkeit der einzelnen Winlines
        /// </summary>
        private bool[] saveValues = new bool[11];

        /// <summary>
        /// Referenz des Slotmachine Elements
        /// </summary>
        internal Slotmachine slotMachine;

        /// <summary>
        /// Effekttexture zur Darstellung der Lichteffekte
        /// </summary>
        internal Texture2D textureLight;

        private bool isLoading;

        internal DepthStencilState stencilMask;
        internal DepthStencilState stencilTexture;
        private double winsound_duration;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="parent"></param>
        public WinLines(IWidgetManager manager, IWidget parent,
            PayLines payLines, SlotAnimations slotAnimator, Slotmachine slotmachine)
            : base(manager, parent)
        {
            // slotAnimator and slotMachine come from the arguments, but slotmachine is cast from
            // the parent, so the parent must be a Slotmachine or this constructor throws an
            // InvalidCastException.
            this.slotAnimator = slotAnimator;
            this.slotMachine = slotmachine;

            items = new List<WinLine>();
            drawList = new List<WinLine>();
            this.payLines = payLines;
            this.slotmachine = (Slotmachine)parent;
            // All three timers are registered here by name. Every later StartTimer, StopTimer or
            // CheckTimer call relies on these same names.
            Timers.AddTimer(timerName, TimeSpan.FromSeconds(1));
            Timers.AddTimer(timerFinished, TimeSpan.Zero);
            Timers.AddTimer("abort_wait", TimeSpan.FromMilliseconds(400.0d));

            // The WinLine items are built in the same order as payLines. Later loops use the same
            // index into both lists.
            InitWinLines(payLines, slotmachine.SlotLines);
            winSound = new WinSound(manager);
            winSound.OnPlayFinal += new EventHandler(winSound_OnPlayFinal);
            // Content is not loaded automatically. StartLoading has to be called before the widget
            // can draw anything.
            this.ManualLoading = true;
        }

        /// <summary>
        /// Event welches aufgerufen wird, wenn das Gewinngeräusch abgespielt wurde
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void winSound_OnPlayFinal(object sender, System.EventArgs e)
        {
            // The event fires before the summary is shown, so a handler cannot yet see the summary
            // state.
            if (OnPlayWin != null)
            {
                OnPlayWin(this, System.EventArgs.Empty);
            }
            ShowSummary();
        }

        /// <summary>
        /// stellt eine Zusammenfassung der Einzelnen Linien dar
        /// </summary>
        protected void ShowSummary()
        {
            // A summary only makes sense with two or more winning lines. With one line, or none,
            // the current display is left alone.
            if (drawList.Count > 1)
            {
                // wir zeigen die Zusammenfassung
                summary = true;
                slotmachine.SwitchLight(false);

                foreach (WinLine line in drawList)
                {
                    line.PreProcessLine(true);
                    line.Visible = true;

                    // Passing false to SwitchEnabled only adds a marker and never clears the
                    // others, so after this loop every winning line's side marker is lit.
                    slotmachine.SwitchLightByLine(line.PayLine, false);
                    slotmachine.WinLinePoints.SwitchEnabled(line.PayLine.Line - 1, false);
                }
                // wir fangen den Timer neu an, da wir schon ein ereignis vorher
                // durch die Animation am laufen hatten
                Timers.StopTimer(timerName);
                Timers.StartTimer(timerName,
                    TimeSpan.FromMilliseconds(Math.Max(winsound_duration - 2000, 3000)));
            }
        }

        /// <summary>
        /// Gegebenenfalls wird hier ein Update für alle untergeordneten
        /// Widgets durchgeführt. Diese Methode wird normalerweise
        /// nicht implementiert
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // While loading, no timers or line animations are advanced. This avoids touching
            // content that is only partly loaded.
            if (isLoading)
            {
                return;
            }
            if (active)
            {
                
                // ist eine Animation am laufen, so wird dessen Update angestossen
                foreach (WinLine winline in drawList)
                {
                    winline.Update(gameTime);
                }

                winSound.Update(gameTime);

                // Wenn die Zeit des Gewinntons vorbei ist oder ein abbruch angefordert wurde soll das anpringen der schleife bzw
                // stoppen der animation ermoeglichen
                if (Timers.CheckTimerState(timerFinished) || aborted)
                {
                    // nur wenn wir nicht gerade abbrechen wollen
                    if (!abortFinished)
                    {
                        // ein neuer timer wurde angesestossen bevor wir mit den alten erscheinungungen beginnen, nur wenn er fertig ist
                        // starten wir diese aktion
                        if (!(Timers.CheckTimer("abort_wait")))
                        {
                            // wir fuehren noch nix aus, wenn der Timer von der AbbruchAction nicht fertig gelaufen ist
                            return;
                        }
                        else
                        {
                            // wenn wir einen Abbruch machen so duerlen wir keine weiteren Gruene scheinen darstellen
                            if (aborted)
                            {
                                // This forces the finish timer into its fired state, so the
                                // jingle-end branch is not triggered a second time after an abort.
                                Timers.SetTimerState(timerFinished);
                            }
                            // wir starten die animation fuer das Ende der Animation
                            DoAnimationFinished();
                            aborted = false;
                            abortFinished = true;
                            return;
                        }
                    }
                }

                // default Timer abgelaufen?
                if (Timers.CheckTimer(timerName))
                {
                    // befinden wir uns in einer Endlosschleife und alle murden geanzeigt
                    if (loop && noLooping )
                    {
                        return;
                    }
                    // wir zeigen die zuvor angezeigte Linie aus
                    if (lineIndex - 1 >= 0)
                    {
                        drawList[lineIndex - 1].Stop();
                    }

                    lineIndex++; // index auf die nächste anzuzeigende Winline
                    // am ende angelangt?
                    if (loop && lineIndex >= drawList.Count)
                    {
                        lineIndex = -1;
                    }
                    // This is reached only on the first pass past the last line. It switches to
                    // loop mode and raises OnAnimationStartLoop exactly once. If drawList is
                    // empty, drawList[0] throws here.
                    if (lineIndex >= drawList.Count)
                    {
                        lineIndex = -1;
                        drawList[0].Start(); // starte die animation für die 1. line
                        loop = true;
                        DoAnimationStartLoop();
                    }

                    // ist das darstellen immer noch am laufen?
                    if (active && lineIndex >= 0)
                    {
                        // When the loop has only a single line, that line is not restarted every
                        // second. It just keeps running.
                        if (drawList.Count > 1 || !loop)
                        {
                            // wir starten die anzeige für die nächste linie
                            drawList[lineIndex].Start();

                            // und und updaten die darstellung
                            UpdateAnimation(lineIndex);
                        }
                    }
                }
            }
            // base.Update runs even when the widget is inactive. It is skipped only by the early
            // returns above.
            base.Update(gameTime);
        }

        /// <summary>
        /// Zeichenroutine für die Winanzeige
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void DrawEx(SpriteBatch batch, bool drawBorder)
        {
            // Drawing uses items, not drawList, so any line made visible through Show or the
            // summary gets drawn.
            if (isLoading)
            {
                return;
            }
            if( !active )
            {
                return;
            }

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Visible)
                {
                    items[i].DrawEx(batch,drawBorder);
                }
            }
        }

        /// <summary>
        /// Laden der für die Animation benötigten Inhalt
        /// </summary>
        /// <param name="content"></param>
        public override void LoadContent(ContentManager content)
        {
            if (CanLoadContent)
            {
                textureLight = content.Load<Texture2D>("Core/Textures/blank");

                // Content is loaded only for won lines. items and payLines must have the same
                // count and order for this to line up.
                for (int i = 0; i < payLines.Count; i++)
                {
                    if (payLines[i].LineWon)
                    {
                        items[i].LoadContent(content);
                    }
                }
            }
            // The stencil states are recreated on every load, even when CanLoadContent is false.
            // UnLoadContent disposes them again.
            InitRenderStateObjects();
        }

        /// <summary>
        /// Enfernen alle Inhalt im Speicher
        /// </summary>
        public override void UnLoadContent()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].UnLoadContent();
            }
            winSound.UnloadContent();
            ReleaseRenderStateObjects();
            base.UnLoadContent();
        }

        /// <summary>
        /// Notwendig , bei der Offline-Version da hier diese methode den aktuellen Stand
        /// anzeigt
        /// </summary>
        public void UpdateWinLines(PayLines payLines, List<SlotLine> slotLines)
        {
            InitWinLines( payLines, slotLines );
        }

        /// <summary>
        /// Hier werden die Winlines-Elemente erzeugt , die später den Gewinn anzeigen 
        /// </summary>
        /// <param name="payLines"></param>
        /// <param name="slotLines">Liste mit den einzelnne Slotlines welche </param>
        protected void InitWinLines(PayLines payLines, List<SlotLine> slotLines)
        {
            // The old WinLine items are dropped without being unloaded here. The items list is the
            // only thing that owns them.
            items.Clear();

            for (int i = 0; i < payLines.Count; i++)
            {
                WinLine line = new WinLine(manager, this, this, payLines[i], payLines, slotLines );
                line.Visible = false;
                items.Add(line);
            }
        }

        /// <summary>
        /// start die animation bzw listet die im View vorhandenden gewonnenen
        /// gewinnlinien auf, damit die Animation Synchron abläuft
        /// </summary>
        public void PlayAnimation()
        {
            // A call made while the animation is already active is ignored, so the line order and
            // timers are not reset mid-show.
            if (!active)
            {
                // winLines is indexed in step with drawList inside UpdateAnimation. GetWinLines
                // must therefore return the won lines in the same order as the LineWon scan below.
                winLines = payLines.GetWinLines();

                drawList.Clear();
                for (int i = 0; i < payLines.Count; i++)
                {
                    if (payLines[i].LineWon)
                    {
                        // wir fügen uns die anzuzeigenden Winlines hinzu
                        drawList.Add(items[i]);
                    }
                }
                // der startindex
                lineIndex = -1;
                active = true;
                loop = false;
                noLooping = false;
                this.Visible = true;
                summary = false;
                finished = false;
                aborted = false;
                abortFinished = false;
            }
        }

        /// <summary>
        /// beendet die animation
        /// </summary>
        public void StopAnimation()
        {
            active = false;
            manager.Timer.StopTimer(timerName);
            
            for (int i = 0; i < drawList.Count; i++)
            {
                // Lines that are already fading out are left visible, so their out-transition can
                // finish.
                if (drawList[i].Visible && drawList[i].State != WidgetState.TransitionOff)
                {
                    drawList[i].Visible = false;
                }
            }
            drawList.Clear();
            // Stopping also releases the line content, the sound content and the render states. A
            // new round needs StartLoading to run again.
            this.UnLoadContent();

            slotmachine.WinLinePoints.ResetEnabled();
        }

        /// <summary>
        /// Abaort kann bei einem Tap auf dem Device getätigt werden
        /// die animation wird so schneller beendet
        /// </summary>
        public void AbortAnimation(bool autostart)
        {
            if (active)
            {
                // der ton muss auch ausgestellt werden
                winSound.StopWinSound();
                
                aborted = true;
                abortFinished = false;

                // wir starten noch einen Timer der den weiteren ablauf der
                // events erst nach einem bestimmten zeittakt startet
                if (autostart)
                {
                    // Without autostart, abort_wait is not restarted. Update then acts as soon as
                    // that timer reports it has fired.
                    Timers.StartTimer("abort_wait");
                }

                // bei der zusammenfassung müssen wir auch den timer händeln
                if (summary)
                {
                    // In the summary, the summary timer is stopped so it cannot step lines while
                    // the abort is handled.
                    Timers.StopTimer(timerName);
                }
            }
        }
        
        /// <summary>
        /// ereignis wenn einzelne Linien animation fertig ist
        /// </summary>
        public event EventHandler<WinLineEventArgs> OnWinLineAnimation;

        /// <summary>
        /// ereignis bei animationsende
        /// </summary>
        public event EventHandler OnAnimationFinished;

        /// <summary>
        /// ereignismeldung bei Loop Start
        /// </summary>
        public event EventHandler OnAnimationStartLoop;

        /// <summary>
        /// Starten Inhalt zuladen, bzw anleiern
        /// </summary>
        public void StartLoading()
        {
            ThreadLoadingContent();
        }

        /// <summary>
        /// Despite the name, this runs synchronously on the caller's thread. isLoading is set and
        /// then cleared again within the same call.
        /// </summary>
        protected void ThreadLoadingContent()
        {
            isLoading = true;

            ContentManager content = manager.ContentByName("winanimation");

            ManualLoadContent(content);
            // The jingle is picked from the win multiplier, which is total win divided by stake.
            // For example, 60 won on a stake of 2 gives 30. A stake of 0 leads to a division by
            // zero, which yields infinity or NaN instead of throwing.
            winSound.LoadContent(content, payLines.WinCount, payLines.CalcTotalWin() / (float)payLines.Einsatz, payLines.WinAlert);
            isLoading = false;
        }

        /// <summary>
        /// sollen die winlines sichbar gemacht werden oder nicht.
        /// im featurespiel muss diese unterdrückt werden
        /// </summary>
        /// <param name="value"></param>
        public void Show(bool value)
        {
            // Hiding stores each line's visibility, and showing restores only the lines that were
            // stored as visible. saveValues holds 11 entries, so more than 11 items would overflow
            // it.
            for (int i = 0; i < items.Count; i++)
            {
                if (!value)
                {
                    saveValues[i] = items[i].Visible;
                    items[i].Visible = false;
                }
                else
                {
                    if (saveValues[i])
                    {
                        items[i].Visible = true;
                    }
                }
            }
            // Hiding also sets active to false, which pauses Update and Draw until Show(true) is
            // called.
            active = value;
        }

        /// <summary>
        /// wird zur anzeige der nächsten animation einer gewonnen linie
        /// angesprungen
        /// </summary>
        /// <param name="lineIndex"></param>
        protected void UpdateAnimation(int index)
        {
            for (int i = 0; i < drawList.Count; i++)
            {
                // This compares against the field lineIndex rather than the parameter. The only
                // caller passes the same value.
                if (i != lineIndex && drawList[i].Visible)
                {
                    drawList[i].Visible = false;
                }
            }
            // macht die linie bzw die Animation aktiv
            WinLine line = drawList[index];
            line.PreProcessLine(false);
            line.Visible = true;

            // The event receives the pay line at the same position as the displayed WinLine. This
            // depends on winLines and drawList being aligned.
            DoOnWinLineAnimation(winLines[index]);

            if (!loop)
            {
                // On the first pass, each line gets 500 ms and the last line gets 1000 ms. Inside
                // the loop, each line gets 1000 ms.
                if (lineIndex == drawList.Count - 1)
                {
                    // zeit für zwei zustände
                    Timers.StartTimer(timerName, TimeSpan.FromMilliseconds(1000));
                }
                else
                {
                    Timers.StartTimer(timerName, TimeSpan.FromMilliseconds(500));
                }
            }
            else
            {
                Timers.StartTimer(timerName, TimeSpan.FromMilliseconds(1000));
            }

            slotmachine.SwitchLightByLine(line.PayLine, true);
            // Line numbers start at 1 while marker indices start at 0. Passing true lights only
            // this line's marker.
            slotmachine.WinLinePoints.SwitchEnabled(line.PayLine.Line - 1, true);
        }

        /// <summary>
        /// Helper for animation handling
        /// triggers ereignis für jeden schritt der einzelnen animationen
        /// </summary>
        /// <param name="payLine"></param>
        protected void DoOnWinLineAnimation(PayLine payLine)
        {
            if (OnWinLineAnimation != null)
            {
                OnWinLineAnimation(this, new WinLineEventArgs(payLine, loop, finished));
            }
        }
        
        /// <summary>
        /// wird ausgeführt wenn alle Animationen abgelaufen sind
        /// </summary>
        protected void DoAnimationFinished()
        {
            finished = true;
            if (OnAnimationFinished != null)
            {
                OnAnimationFinished(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hook for animation finished Start Looping.
        /// to set a Sign its Finish
        /// </summary>
        protected void DoAnimationStartLoop()
        {
            if (OnAnimationStartLoop != null)
            {
                OnAnimationStartLoop(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Starten den Winsound
        /// </summary>
        public void PlayWinLineSound()
        {
            winsound_duration = winSound.PlayWinSound();
            // The finish timer fires 600 ms after the jingle's computed length, which leaves a
            // short gap before the finish handling starts.
            Timers.StartTimer(timerFinished, TimeSpan.FromMilliseconds(winsound_duration + 600));
        }

        /// <summary>
        /// Helper for initialzing the Renderstates being used for drawing
        /// the Winlines
        /// </summary>
        protected void InitRenderStateObjects()
        {
            // The mask state writes a stencil value of 1 wherever it draws. The texture state then
            // draws only where the stencil is not 1, which cuts the masked area out.
            stencilMask = new DepthStencilState();
            stencilMask.StencilEnable = true;
            stencilMask.StencilFunction = CompareFunction.Always;
            stencilMask.StencilPass = StencilOperation.Replace;
            stencilMask.ReferenceStencil = 1;

            stencilTexture = new DepthStencilState();
            stencilTexture.StencilEnable = true;
            stencilTexture.StencilPass = StencilOperation.Keep;
            stencilTexture.StencilFunction = CompareFunction.NotEqual;
            stencilTexture.ReferenceStencil = 1;

        }

        /// <summary>
        /// Helper for free render resources
        /// </summary>
        protected void ReleaseRenderStateObjects()
        {
            // IsDisposed is checked so that calling UnLoadContent twice does not dispose the same
            // object twice.
            if (stencilMask != null && !stencilMask.IsDisposed)
            {
                stencilMask.Dispose();
            }
            stencilMask = null;
            if (stencilTexture != null && !stencilTexture.IsDisposed)
            {
                stencilTexture.Dispose();
            }
            stencilTexture = null;
        }
    }
}
