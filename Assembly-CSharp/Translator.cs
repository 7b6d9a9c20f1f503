/*
 * Shows a language-dependent story caption on screen when the player is close to this object and
 * asks to view it, and also provides a static lookup of localized interface strings. Start finds
 * the object named "Player" and builds one shared GUI style. OnPlayerWantToViewStory checks the
 * global flag, the player's state, whether a caption is already running and the distance, then
 * calls OnLaunchStoryText. That method uses HOTween to fade storyTextAlpha up, hold it and fade it
 * down. OnGUI draws the caption every frame while that alpha is above zero, and the final fade's
 * callback may destroy the object. Both getStory and getString choose text by Game.language and
 * return an empty string when nothing matches.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class Translator : MonoBehaviour
{
    /// <summary>
    /// Story ids that getStory maps to text. NO_STORY makes both OnGUI and OnPlayerWantToViewStory
    /// exit at once. LEVEL0_STORY_2 has no text in either language, so it yields an empty caption.
    /// In English, LEVEL1_3_STORY_4 and LEVEL1_3_STORY_5 also yield empty text.
    /// </summary>
    public enum Stories
    {
        NO_STORY,
        LEVEL0_STORY_0,
        LEVEL0_STORY_1,
        LEVEL0_STORY_2,
        LEVEL1_STORY_0,
        LEVEL1_STORY_1,
        LEVEL1_STORY_2_1,
        LEVEL1_STORY_2_2,
        LEVEL1_STORY_2_3,
        LEVEL1_STORY_2_4,
        LEVEL1_STORY_2_5,
        LEVEL1_STORY_3,
        LEVEL1_STORY_4_1,
        LEVEL1_STORY_4_2,
        LEVEL1_STORY_5,
        LEVEL4_STORY_1,
        LEVEL4_STORY_2,
        LEVEL4_STORY_3,
        LEVEL4_STORY_4,
        LEVEL4_STORY_5,
        LEVEL4_STORY_6,
        LEVEL1_3_STORY_1,
        LEVEL1_3_STORY_2,
        LEVEL1_3_STORY_3,
        LEVEL1_3_STORY_4,
        LEVEL1_3_STORY_5,
        LEVEL1_3_STORY_6
    }

    /// <summary>
    /// Static, so one value is shared by every Translator. While it is false, which is its default,
    /// no instance draws or launches a caption.
    /// </summary>
    public static bool showStories;
    /// <summary>
    /// Radius in world units, compared inclusively with the straight-line distance between the
    /// player and this object.
    /// </summary>
    public float showStoryDistance = 1.2f;
    /// <summary>
    /// Length in seconds of the middle hold step. With the two 2-second fades, a caption is visible
    /// for about 2 + 4 + 2 = 8 seconds at the default.
    /// </summary>
    public float timeShowingStory = 4f;
    /// <summary>
    /// When true, the end of the fade-out destroys this whole GameObject, so the caption can be
    /// shown only once.
    /// </summary>
    public bool autoDestruct = true;

    private Transform playerTransform;
    public Stories story;
    /// <summary>
    /// Caption opacity from 0 to 1. The tweens in OnLaunchStoryText address it by the string
    /// "storyTextAlpha", so renaming this field breaks them. A value of exactly 0 means idle, and
    /// only then does OnPlayerWantToViewStory start a new showing.
    /// </summary>
    public float storyTextAlpha;
    private GUIStyle storyStyle;
    /// <summary>
    /// Assigned in Start only when the player object was found. OnPlayerWantToViewStory calls
    /// IsActive on it after checking playerTransform.
    /// </summary>
    private Player player;


    private void Start()
    {
        // GameObject.Find returns null when no active object has this name. A null playerTransform
        // then disables both drawing and launching for this instance.
        GameObject playerObject = GameObject.Find("Player");
        playerTransform = playerObject != null ? playerObject.transform : null;

        // The style is built once and reused. OnGUI overwrites its fontSize and text colour each
        // frame, so those values are only starting points. Resources.Load returns null if no font
        // asset named "courier" exists.
        storyStyle = new GUIStyle();
        storyStyle.font = Resources.Load<Font>("courier");
        storyStyle.normal.textColor = Color.white;
        storyStyle.normal.background = null;
        storyStyle.wordWrap = true;
        storyStyle.stretchHeight = true;
        storyStyle.stretchWidth = true;
        // Needed so that the "<b>" tags, both those inside the story strings and those OnGUI wraps
        // around them, render as bold instead of showing as literal text.
        storyStyle.richText = true;

        if (playerTransform != null)
        {
            player = playerTransform.GetComponent<Player>();
        }
    }

    private void OnGUI()
    {
        // Same three guards as OnPlayerWantToViewStory, so nothing is drawn when the global flag
        // is off, no player exists or no story is set.
        if (!showStories || playerTransform == null || story == Stories.NO_STORY)
        {
            return;
        }

        // Alpha is above zero only while a fade sequence is running, so outside a showing OnGUI
        // does no layout work.
        if (storyTextAlpha > 0f)
        {
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;


            // Layout is written for a reference size of Game.Width by Game.Height and scaled per
            // axis. For example, if Game.Height were 640 on a 1280-pixel-high screen, scaleHeight
            // is 2 and the font size becomes 54.
            float scaleWidth = screenWidth/Game.Width;
            float scaleHeight = screenHeight/Game.Height;

            // The cast truncates toward zero. For example, a scaleHeight of 0.9 gives 24.3, which
            // is drawn at size 24.
            storyStyle.fontSize = (int) (scaleHeight*27);
            // Only the alpha channel changes, so the tweened field alone controls the fade of the
            // white text.
            storyStyle.normal.textColor = new Color(1f, 1f, 1f, storyTextAlpha);
            // The box sits at reference position (88, 444) with size 700 by 220, and each value is
            // scaled by its own axis factor. A screen with a different aspect ratio therefore
            // stretches the box, and word wrap follows the scaled width. getStory is called again
            // on every GUI event while the caption is visible.
            GUI.Label(new Rect(88*scaleWidth, 444*scaleHeight, 700*scaleWidth, 220*scaleHeight), "<b>" + getStory() + "</b>", storyStyle);
        }
    }

    /// <summary>
    /// Uses an outer switch on language and an inner switch on story. Any unmatched combination,
    /// including a language other than Spanish or English, breaks out to the final empty-string
    /// return.
    /// </summary>
    private string getStory()
    {
        switch (Game.language)
        {
            case Game.languages.SPANISH:
                switch (story)
                {
                    case Stories.LEVEL0_STORY_0:
                        return "Siempre llegando tarde Juan...\nNo me queda mucho tiempo...\ndebes entrar en las mazmorras del monasterio, busca la lampara <b>soulseek</b> alli...";
                    case Stories.LEVEL0_STORY_1:
                        return "Estas manchas de sangre no me gustan nada de nada...";
                    case Stories.LEVEL1_STORY_0:
                        return "Este sitio es increible, debo seguir investigando estas mazmorras...Posiblemente tenga que forzar alguna cerradura";
                    case Stories.LEVEL1_STORY_1:
                        return "El lugar se va haciendo de una morbicidad creciente, no me interesa pasar mucho tiempo aqui,seguramente hay trampas escondidas, he de abrir bien los ojos";
                    case Stories.LEVEL1_STORY_2_1:
                        return "Parece una nota con una serie combinada: arriba ,abajo, arriba";
                    case Stories.LEVEL1_STORY_2_2:
                        return "La nota es una serie combinada: abajo, arriba, abajo";
                    case Stories.LEVEL1_STORY_2_3:
                        return "Combinacion: arriba, arriba, abajo";
                    case Stories.LEVEL1_STORY_2_4:
                        return "Gracias Silver, siempre te recordare cuando esto haya acabado";
                    case Stories.LEVEL1_STORY_2_5:
                        return "Espero que toda esta odisea haya servido para algo, Clara, voy a por ti!";
                    case Stories.LEVEL1_STORY_3:
                        return "Ahora puedo abrir esta puerta, genial!";
                    case Stories.LEVEL1_STORY_4_1:
                        return "La firma del cuadro reza - Elegir provoca sufrimiento, pero si puedes evita el izquierdo - S";
                    case Stories.LEVEL1_STORY_4_2:
                        return "La firma del cuadro reza - Elegir provoca sufrimiento, pero si puedes evita el derecho - S";
                    case Stories.LEVEL1_STORY_5:
                        return "Es una nota de Silver: - Cuidado Juan, contempla el arte";
                    case Stories.LEVEL1_3_STORY_1:
                        return "Cuidado con las trampas Juan!, las hay por todos sitios!";
                    case Stories.LEVEL1_3_STORY_2:
                        return "Con todos los mutagenos, puedo curar a Clara! Espero haber llegado a tiempo, debe de haber un dispositivo por aqui...";
                    case Stories.LEVEL1_3_STORY_3:
                        return @"El templo se tambalea?!.... Que clase de tecnologia ancestral es esta? ";
                    case Stories.LEVEL1_3_STORY_4:
                        return "Tengo que meter a Clara ahi!";
                    // Explicitly empty. The caption draws nothing, but a launched sequence still
                    // runs its full timing and may still destroy the object.
                    case Stories.LEVEL1_3_STORY_5:                        
                        return string.Empty;
                    case Stories.LEVEL1_3_STORY_6:
                        return "Si!, parece que ha funcionado!, Vamonos de este sitio Clara, tenemos un mundo que curar";
                    case Stories.LEVEL4_STORY_1:
                        return "Genial!, Silver ha dejado una nota con el codigo de la puerta, es el nacimiento de Clara";
                    case Stories.LEVEL4_STORY_2:
                        return "Parece que Silver Technologies trabajaba con algo alto secreto";
                    case Stories.LEVEL4_STORY_3:
                        return "De hecho, esta tecnologia";
                    case Stories.LEVEL4_STORY_4:
                        return "Es Silver, ha intentado usar su propia tecnologia para curarse del virus...";
                    case Stories.LEVEL4_STORY_5:
                        return "Debo arriesgarme, he de usarla con los mutagenos que traigo en la lampara";
                    case Stories.LEVEL4_STORY_6:
                        return "Ha funcionado!, ahora debo llevar estos mutagenos modificados a Clara para salvarla";

                    // Stories without a Spanish entry, such as NO_STORY and LEVEL0_STORY_2, end up
                    // here and produce an empty string.
                    default:
                        break;
                }
                break;
            case Game.languages.ENGLISH:
                // Has no default. Stories missing from this block fall through to the break and
                // then to the empty return.
                switch (story)
                {
                    case Stories.LEVEL0_STORY_0:
                        return "You always late,John...\nI have No much time...\nyou must enter this monastry dungeons and,\n search the <b>soulseek</b> lamp there...";
                    case Stories.LEVEL0_STORY_1:
                        return "I dont like these blood marks at all.Not at all...";
                    case Stories.LEVEL1_STORY_0:
                        return "This place is amazing, I must continue the investigation...Surely I'll have to lockpick some doors!";
                    case Stories.LEVEL1_STORY_1:
                        return "This place is more and more morbid, I dont wanna spend so many time here. There must be traps everywhere";
                    case Stories.LEVEL1_STORY_2_1:
                        return "Looks like a note with a combination: ON, OFF, ON";
                    case Stories.LEVEL1_STORY_2_2:
                        return "Looks like a note with a combination: OFF, ON, OFF";
                    case Stories.LEVEL1_STORY_2_3:
                        return "Looks like a note with a combination: ON, ON, OFF";
                    case Stories.LEVEL1_STORY_2_4:
                        return "Thanks Silver, I will always remember you when this is finally over...";
                    case Stories.LEVEL1_STORY_2_5:
                        return "I hope that this whole ordeal has been helpful, Clarisse..., I am going to save you!";
                    case Stories.LEVEL1_STORY_3:
                        return "Let's open this door!";
                    case Stories.LEVEL1_STORY_4_1:
                        return "The paint is signed: - choices generates suffering, but if you can choose, avoid left";
                    case Stories.LEVEL1_STORY_4_2:
                        return "The paint is signed: - choices generates suffering, but if you can choose, avoid right";
                    case Stories.LEVEL1_STORY_5:
                        return "It is note from Silver: - take a good look to the paintings, John";
                    case Stories.LEVEL1_3_STORY_1:
                        return "Watch out!, there are traps everywhere!";
                    case Stories.LEVEL1_3_STORY_2:
                        return "Clarisse is here now, I know I can save her!";
                    case Stories.LEVEL1_3_STORY_3:
                        return "The temple is shaking, what happens with these ancient technology? I have to use that with Clarisse!";
                    case Stories.LEVEL1_3_STORY_6:
                        return "Yes!, it worked!, now, let's go out of here my love, we have a world to heal";
                    case Stories.LEVEL4_STORY_1:
                        return "Silver has left a note, the code for the door is Clara's birthday";
                    case Stories.LEVEL4_STORY_2:
                        return "Looks like Silver tech was working with some kind of top secret biotechnology...";
                    case Stories.LEVEL4_STORY_3:
                        return "They went to far, these things are too dangerous!";
                    case Stories.LEVEL4_STORY_4:
                        return "It's... Silver, he tried to use the technology to find a cure and died...";
                    case Stories.LEVEL4_STORY_5:
                        return "Should I take the risk?, if I use the mutagens that I bring in the lamp...";
                    case Stories.LEVEL4_STORY_6:
                        return "You did it John!, now I must bring this mutagens to Clarisse and save her!";
                    
                }
                break;
        }
        return string.Empty;
    }
    /// <summary>
    /// Called by HOTween when the final fade-to-zero step completes. DestroyImmediate removes the
    /// object, including this component, within the same call. When autoDestruct is false, the
    /// object stays and alpha is back at 0, so the caption can be launched again.
    /// </summary>
    public void OnCompletedTextShow()
    {
        if (autoDestruct)
        {
            DestroyImmediate(gameObject);            
        }
    }

    /// <summary>
    /// Entry point for a player's request to read the nearby story. The checks run in order: the
    /// global flag and null guards, then the player's active state, then the idle check, then the
    /// distance check.
    /// </summary>
    public void OnPlayerWantToViewStory()
    {
        if (!showStories || playerTransform == null || story == Stories.NO_STORY)
        {
            return;
        }

        // Relies on player having been set in Start. That happens whenever playerTransform is
        // non-null, which the guard above has just confirmed.
        if (!player.IsActive())
        {
            return;
        }

        // Exact comparison with 0. The fade-out tween targets exactly 0, so after a showing the
        // caption becomes launchable again. Repeated requests during any part of a running showing
        // are ignored because alpha is then positive.
        if (storyTextAlpha == 0)
        {
            // The comparison is inclusive: a player exactly showStoryDistance away still triggers
            // the caption.
            if (Vector3.Distance(playerTransform.position, transform.position) <= showStoryDistance)
            {
                OnLaunchStoryText();
            }
        }
    }

    /// <summary>
    /// Has no guards of its own. Calling it directly skips the flag, player, idle and distance
    /// checks that OnPlayerWantToViewStory applies.
    /// </summary>
    public void OnLaunchStoryText()
    {
        Sequence seq = new Sequence(new SequenceParms());

        // Step one fades the caption in from its current alpha to 1 over 2 seconds.
        seq.Append(HOTween.To(this, 2f, new TweenParms().Prop("storyTextAlpha", 1)));
        // Step two tweens to 1, which is where step one ended, so the value stays unchanged. This
        // turns the step into a hold lasting timeShowingStory seconds.
        seq.Append(HOTween.To(this, timeShowingStory, new TweenParms().Prop("storyTextAlpha", 1)));
        // Step three fades to 0 over 2 seconds. Its OnStepComplete callback is what triggers the
        // optional self-destruction.
        seq.Append(HOTween.To(this, 2f, new TweenParms().Prop("storyTextAlpha", 0).OnStepComplete(OnCompletedTextShow)));
        seq.Play();

        // The implicit bool check skips this when no ParticleSystem is attached. Any playing
        // particle effect on this object is stopped once the caption has been launched.
        if (particleSystem && particleSystem.isPlaying)
        {            
            particleSystem.Stop();            
        }
    }

    /// <summary>
    /// Static lookup that needs no instance and works even when no Translator exists in the scene.
    /// Keys are matched exactly and are case-sensitive. An unknown key, or a language other than
    /// the two handled, returns an empty string. A new key must be added to both language blocks,
    /// otherwise the language missing it returns empty text.
    /// </summary>
    public static string getString(string key)
    {
        switch (Game.language)
        {
            case Game.languages.SPANISH:
                switch (key)
                {
                    case "game_intro": return "Debo investigar el monasterio";
                    case "note_title": return "Nota misteriosa";
                    // This long text has no line breaks, so the caller's style must wrap it to
                    // fit.
                    case "death_note": return "Mi hija cae en coma por causas desconocidas hace unas semanas y antes de eso me pide que hable con su jefe, Silver de Silver Technologies. Hace unas horas recibi una misteriosa carta donde se me indicaba visitar este monasterio, esto parece la boca del infierno. La unica solucion para curar a Clara es usar la lampara soulseek, debe de estar en las mazmorras del monasterio, los demon...";
                    case "find_zombie": return "Que demonios es ese ruido?";
                    case "find_vault": return "Accede a los sotanos del monasterio";
                    case "need_key": return "La puerta esta cerrada. Necesito una llave!";
                    case "use_key": return "Usa la llave para acceder";
                    case "now": return "ahora";
                    case "loading": return "Cargando...";
                    case "escape": return "Escapa de la horda!";
                    case "intro_1_0": return "Explora las mazmorras del monasterio";
                    case "intro_1_0_1": return "Usa la llave de plata de Silver";
                    case "intro_1_0_2": return "Abre la puerta doble";
                    case "intro_1_2": return "Encuentra la lampara de Silver";
                    case "intro_1_2_1": return "Vuelve a la sala de puertas";
                    case "intro_1_3": return "Lo has encontrado!.Abre la verja y accede al misterioso templo";
                    case "Level2": return "Cruza el bosque hasta la ciudad de Silver Tech";
                    case "Level2_1": return "Vuelve a las mazmorras a traves del bosque";
                    case "Level3": return "Encuentra el laboratorio secreto de Silver";
                    case "Level3_1": return "Hazte camino hasta el bosque por el caos";
                    case "intro_4_1": return "Entra en el laboratrio de Silver Technologies";
                    case "intro_4_2": return "Libera a Juan de la maquina!";
                    case "lock_game": return "Desatasca la puerta!";
                    case "unlock": return "Desbloqueo";
                    case "firerun": return "Fuego!, huye!";
                    case "eyesopen": return "Ojo: trampas escondidas";
                    case "intro_1_1": return "Consigue la llave para volver";
                    case "palancas_game": return "Encuentra el orden correcto de las palancas";
                    case "goBack1_1": return "Usa la llave en la para salir";
                    case "goSilverLamp": return "Ve a por la lampara de Silver!";
                    case "gotSilverLamp": return "Usa la lampara con los espectros y demonios!";
                    // Contains a "<b>" tag that renders as bold only when the caller's style has
                    // rich text enabled.
                    case "lampnote": return "Has encontrado la soulseek!. Gracias a los dioses!, es posible que llegues a tiempo antes de que el virus se expanda. Toca a los enemigos con los dedos y observa el poder de la soulseek. Observa el indicador de <b>carga</b>. Cuando es rojo debes recoger particulas mutantes para poder reabsorver su poder genetico y reusarlo contra esos monstruos. Por lo tanto sirve tanto para atacar como para solucionar esta crisis!";
                    case "reload": return "RECARGAR";
                    case "altar": return "Ve al altar";
                    case "btnPlay": return "JUGAR YA!";
                    case "btnOptions": return "OPCIONES";
                    case "btnCredits": return "CREDITOS";
                    case "lblAudio": return "AUDIO";
                    case "lblOn": return "ON";
                    case "lblOff": return "OFF";
                    case "lblLang": return "LENGUAJE";
                    case "coding": return "CODIGO";
                    case "art": return "ARTE";
                    case "btnResume": return "CONTINUAR";
                    case "btnExitMain": return "SALIR AL INICIO";
                    case "tapMenu": return "Tap para pasar";
                    case "actionLab": return "Pulsa para activar los rayos!";
                    case "thanks4p": return "Gracias por jugar!";
                    case "level": return "Nivel";
                    case "levels": return "Niveles";
                }
                break;
            case Game.languages.ENGLISH:
                switch (key)
                {
                    case "game_intro": return "Go to the monastery";
                    case "note_title": return "Mysterious note";
                    // The English counterpart of "death_note". Callers fetch it by the same key,
                    // so the two texts must be kept matching in meaning.
                    case "death_note": return "My daughter fall into coma unknown causes a few weeks ago. Just before that he told me to meet with Silver, from Silver technologies. Few hours ago I received a mysterious letter saying that if I wanted to recover the life of my daughter I must go to the monastery, hell gates...The only chance to save Clarisse is to get the soulseek lamp! it must be in the dungeons. The demons...";
                    case "find_zombie": return "WTF is that sound?";
                    case "find_vault": return "Find the monastry vault";
                    case "need_key": return "The door is closed. I need a key!";
                    case "use_key": return "Use the key to access";
                    case "now": return "now";
                    case "loading": return "Loading...";
                    case "escape": return "Escape from the zombie horde!";
                    case "lock_game": return "Unlock the door!";
                    case "unlock": return "Unlocked";
                    case "firerun": return "Run from the demonic fire";
                    case "eyesopen": return "Mind the traps";
                    case "palancas_game": return "Find the levelers right order";

                    case "intro_1_0": return "Explore the monastry dungeons...";
                    case "intro_1_1": return "Get the key to go back";
                    case "intro_1_0_1": return "Use the Silver key";
                    case "intro_1_0_2": return "Open the double door";
                    case "intro_1_2": return "Find the Silver Lamp";
                    case "intro_1_2_1": return "Go backwards to the doors room";
                    case "intro_1_3": return "Open the lock and access to the mysterious temple";
                    case "Level2": return "Go through the forest and reach the city of the lab";
                    case "Level2_1": return "Go back to the dungeons across the forest";
                    case "Level3": return "Fin the secret Silver Technologies laboratory";
                    case "Level3_1": return "Break your way to the exit of the city chaos";
                    case "intro_4_1": return "Enter the secret Silver tech lab";
                    case "intro_4_2": return "Free John from the machine!";
                    case "goBack1_1": return "Use this Silver key in the outside door";
                    case "goSilverLamp": return "Silver lamp is near!";
                    case "gotSilverLamp": return "Use the lamp with the ghosts and demons!";
                    // Also contains "<b>" tags that depend on a rich-text style to render as bold.
                    case "lampnote": return "You have found the lamp Soulseek! Thank the gods, it is now possible for you to arrive at the lab before the virus spreads. Touch enemies with your fingers to unleash the power of Soulseek. Note the <b> load indicator </b>: Collect red mutant particles to absorb genetic energy, which you can reuse against monsters. Soulseek is both an offensive weapon as well as the key to solving the crisis!";
                    case "reload": return "RELOAD";
                    case "altar": return "Go to the altar";
                    case "btnPlay": return "PLAY GAME";
                    case "btnOptions": return "OPTIONS";
                    case "btnCredits": return "CREDITS";
                    case "lblAudio": return "AUDIO";
                    case "lblOn": return "ON";
                    case "lblOff": return "OFF";
                    case "lblLang": return "LANGUAGE";
                    case "coding": return "CODING";
                    case "art": return "ART";
                    case "btnResume": return "RESUME GAME";
                    case "btnExitMain": return "GO TO MAIN MENU";
                    case "tapMenu": return "Tap to skip";
                    case "actionLab": return "Tap to activate the power!";
                    case "thanks4p": return "Thanks for playing!";
                    case "level": return "Level";
                    case "levels": return "Levels";
                }
                break;
        }
        // Reached when the language is not handled or the key is unknown in the chosen language.
        return string.Empty;
    }
}
