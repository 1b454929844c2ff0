/*
 * Serializable question record: prompt text, its sound, and the answer strings that cards are
 * matched against.
 */
using System;
using UnityEngine;

[Serializable]
public class Pergunta
{
    public string pergunta;
    public Sound snd_pergunta;
    public string[] respostas;
}
