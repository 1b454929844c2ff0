/*
 * Drives the dictionary screen from the main menu and checks its carousel of four items, Perro,
 * Gato, Manzana and Guitarra in that order. Moves are made by pressing the arrow buttons and
 * running frames with a physics step after each, then reading the name in Nombre Actual, the
 * Carrossel scrollbar and the manager's index. One test fires the loop markers' triggers directly
 * through Host.Trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DictionaryTests : World
{
    gerenciadorInfoDicionario gerente;

    void Open()
    {
        // Start opens the main menu, two presses reach the dictionary, and one Run lets the first
        // item settle under the centre so Perro is shown.
        Start();
        Press("Botao Jugar");
        Press("Botao Diccionario");
        gerente = Get<gerenciadorInfoDicionario>("Centro");
        Run(1);
    }

    /// <summary>Frames with the physics host's part: the item under the centre enters its trigger.</summary>
    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) { Host.Frames(1); Scenes.Fisica(); }
        Host.Frames(1);
    }

    string Shown => Get<TMPro.TMP_Text>("Nombre Actual").text;

    [Fact]
    public void NextAndPreviousMoveTheCarouselOneItem()
    {
        Open();
        Assert.Equal("Perro", Shown);
        Press("Botao Siguiente", 0);
        Assert.True(gerente.swipeScr.loopando);
        // Sixty frames give the scroll time to finish: loopando is true while it moves and false
        // once it stops.
        Run(60);
        Assert.Equal("Gato", Shown);
        // With four items the scrollbar steps by 1/3 (Perro 0, Gato 1/3, Manzana 2/3, Guitarra 1),
        // so index 1 gives 1/3.
        Assert.Equal(1f / 3, Get<Scrollbar>("Carrossel").value, 4);
        Assert.False(gerente.swipeScr.loopando);
        Press("Botao Siguiente", 0);
        Run(60);
        Assert.Equal("Manzana", Shown);
        Press("Botao Anterior", 0);
        Run(60);
        Assert.Equal("Gato", Shown);
        Assert.Equal(1, gerente.index);
    }

    [Fact]
    public void CarouselLoopsAtBothEnds()
    {
        Open();
        // From Perro, Anterior wraps to the last item, and Siguiente from Guitarra wraps back to
        // Perro.
        Press("Botao Anterior", 0);
        Run(60);
        Assert.Equal("Guitarra", Shown);
        Press("Botao Siguiente", 0);
        Run(60);
        Assert.Equal("Perro", Shown);
    }

    [Fact]
    public void LoopMarkerEnteringTheTriggerLoops()
    {
        Open();
        GameObject marca = null;
        Host.Build(() => { marca = new GameObject("Loop Izquierda"); marca.AddComponent<Collider>(); marca.AddComponent<swipeLoop>().esquerda = true; });
        Host.Trigger(gerente.GetComponent<Collider>(), marca.GetComponent<Collider>());
        // A left marker jumps scroll_pos to 1, the far end, while the name still reads Perro; a
        // right marker jumps it back to 0.
        Assert.Equal(1, gerente.swipeScr.scroll_pos);
        Assert.Equal("Perro", gerente.nome);
        marca.GetComponent<swipeLoop>().esquerda = false;
        marca.GetComponent<swipeLoop>().direita = true;
        Host.Trigger(gerente.GetComponent<Collider>(), marca.GetComponent<Collider>());
        Assert.Equal(0, gerente.swipeScr.scroll_pos);
    }

    [Fact]
    public void ListenPlaysTheCurrentItemsSound()
    {
        Open();
        Press("Botao Siguiente", 0);
        Run(60);
        Press("Botao Escuchar");
        // The newest entry in Host.Shown is the sound of the item now on screen.
        Assert.Equal("play Gato", Host.Shown[Host.Shown.Count - 1]);
        Assert.True(Get<AudioManager>("AudioManager (Gameplay Menu)").AudioStatus("Gato"));
    }
}
