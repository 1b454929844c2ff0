/*
 * Builds each small component in a fresh world, runs frames through Host and checks the Unity
 * state it changes: a layout height, a position, or the last clip an Animation played.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallBehaviourTests : World
{
    [Fact]
    public void ExpandirSmoothGrowsTenAFrameAndReturnsToItsStartHeight()
    {
        expandirSmooth painel = null;
        Host.Build(() =>
        {
            var go = new GameObject("Notificacoes");
            go.AddComponent<LayoutElement>().preferredHeight = 50;
            // Set assigns the named field before the first frame, giving a target of 125 against a
            // starting preferred height of 50.
            painel = go.AddComponent<expandirSmooth>().Set("alturaFinal", 125f);
        });
        LayoutElement layout = painel.GetComponent<LayoutElement>();
        Host.Frames(1);
        painel.Ir();
        Host.Frames(2);
        // Two frames at ten each: 50 + 10 + 10 = 70.
        Assert.Equal(70, layout.preferredHeight);
        Host.Frames(20);
        // Steps of ten from 50 reach 120, still under 125, so one more step lands on 130, where
        // growth is expected to stop.
        Assert.Equal(130, layout.preferredHeight);
        painel.IrVoltar();
        Host.Frames(2);
        // Shrinking also moves ten a frame: 130 - 10 - 10 = 110.
        Assert.Equal(110, layout.preferredHeight);
        painel.IrVoltar();
        // A second IrVoltar is expected to leave the panel in its growing state again.
        Assert.True(painel.indo);
        painel.Voltar();
        Host.Frames(20);
        // Voltar takes it back to the 50 it had before Ir.
        Assert.Equal(50, layout.preferredHeight);
    }

    [Fact]
    public void SeguirFollowsOnlyTheReferenceX()
    {
        GameObject alvo = null, seguidor = null;
        Host.Build(() =>
        {
            alvo = new GameObject("Alvo");
            seguidor = new GameObject("Seguidor");
            seguidor.transform.position = new Vector3(1, 2, 3);
            seguidor.AddComponent<seguir>().Set("referencia", alvo.transform);
        });
        alvo.transform.position = new Vector3(9, 8, 7);
        Host.Frames(1);
        // Only x takes the target's 9; y and z keep the follower's own 2 and 3.
        Assert.Equal(new Vector3(9, 2, 3), seguidor.transform.position);
    }

    [Theory]
    [InlineData(true, "Acerto")]
    [InlineData(false, "Erro")]
    public void TesteAnimPlaysItsClip(bool acerto, string clip)
    {
        Animation anim = null;
        Host.Build(() =>
        {
            var go = new GameObject("Modelo");
            anim = go.AddComponent<Animation>();
            go.AddComponent<testeAnim>().Set("acerto", acerto);
        });
        Host.Frames(1);
        // The flag picks the clip: true plays Acerto, false plays Erro.
        Assert.Equal(clip, anim.lastPlayed);
    }
}
