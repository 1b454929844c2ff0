/*
 * Serializable data shapes: a parental-control answer entry, and rankings nested as categories,
 * each holding difficulties, each holding a list of players.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ClasseParentalControl {
    public int index;
    public string resposta;
    public bool correto;
}

[System.Serializable]
public class ClasseRankings {
    public List<ClasseCategoria> categorias;
}

[System.Serializable]
public class ClasseCategoria {
    public string nomeCategoria;
    public List<ClasseDificuldade> dificuldades;
}

[System.Serializable]
public class ClasseDificuldade {
    public string dificuldadeCategoria;
    public List<playersInfo> players;
}
