<?xml version="1.0" encoding="utf-8"?>
<!-- ISKN View: list vlastnictví (XML okna identifikace, kořen NewDataSet) jako stránka HTML. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8"/>
  <xsl:template match="/NewDataSet">
    <html>
      <head>
        <title>List vlastnictví</title>
        <style>body{font-family:sans-serif} th{text-align:left;padding-right:1em} table{margin-bottom:1em}</style>
      </head>
      <body>
        <h1>List vlastnictví: <xsl:value-of select="(.//par.cislo_tel)[1]"/></h1>
        <xsl:apply-templates select="*"/>
      </body>
    </html>
  </xsl:template>
  <!-- nadpis části listu vlastnictví -->
  <xsl:template match="NewDataSet/*[columnname]" priority="1">
    <h2><xsl:apply-templates select="." mode="l"/></h2>
  </xsl:template>
  <!-- blok informací: jeden řádek na údaj, opakovaný údaj jen jednou -->
  <xsl:template match="NewDataSet/*">
    <h3><xsl:apply-templates select="." mode="l"/></h3>
    <table>
      <xsl:for-each select="*">
        <xsl:if test="not(preceding-sibling::*[name()=name(current())])">
          <tr><th><xsl:apply-templates select="." mode="l"/></th><td><xsl:value-of select="."/></td></tr>
        </xsl:if>
      </xsl:for-each>
    </table>
  </xsl:template>
  <xsl:template match="*" mode="l"><xsl:value-of select="name()"/></xsl:template>
  <xsl:template match="InformaceOKatastralnimUzemi" mode="l">Katastrální území</xsl:template>
  <xsl:template match="katuze.kod" mode="l">Kód katastrálního území</xsl:template>
  <xsl:template match="katuze.nazev" mode="l">Katastrální území</xsl:template>
  <xsl:template match="obce.kod" mode="l">Kód obce</xsl:template>
  <xsl:template match="obce.nazev" mode="l">Obec</xsl:template>
  <xsl:template match="okresy.kod" mode="l">Kód okresu</xsl:template>
  <xsl:template match="okresy.nazev" mode="l">Okres</xsl:template>
  <xsl:template match="kraje.kod" mode="l">Kód kraje</xsl:template>
  <xsl:template match="kraje.nazev" mode="l">Kraj</xsl:template>
  <xsl:template match="CastANadpis" mode="l">A – Vlastníci, jiní oprávnění</xsl:template>
  <xsl:template match="InformaceOVlastnikovi" mode="l">Vlastník</xsl:template>
  <xsl:template match="opsub.id" mode="l">ID oprávněného subjektu</xsl:template>
  <xsl:template match="opsub.cele_jmeno" mode="l">Jméno / název</xsl:template>
  <xsl:template match="opsub.cela_adresa" mode="l">Adresa</xsl:template>
  <xsl:template match="opsub.identifikator" mode="l">RČ / IČO</xsl:template>
  <xsl:template match="opsub.opsub_type" mode="l">Typ subjektu</xsl:template>
  <xsl:template match="vla.id" mode="l">ID vlastnictví</xsl:template>
  <xsl:template match="vla.podil" mode="l">Podíl</xsl:template>
  <xsl:template match="vla.tel_id" mode="l">ID listu vlastnictví</xsl:template>
  <xsl:template match="charos.nazev" mode="l">Charakter subjektu</xsl:template>
  <xsl:template match="charos.opsub_type" mode="l">Typ subjektu</xsl:template>
  <xsl:template match="CastBNadpis" mode="l">B – Nemovitosti</xsl:template>
  <xsl:template match="InformaceOParcele" mode="l">Parcela</xsl:template>
  <xsl:template match="par.cislo_par" mode="l">Parcelní číslo</xsl:template>
  <xsl:template match="par.id" mode="l">ID parcely</xsl:template>
  <xsl:template match="par.tel_id" mode="l">ID listu vlastnictví</xsl:template>
  <xsl:template match="zpvypo.nazev" mode="l">Způsob využití</xsl:template>
  <xsl:template match="par.vymera_parcely" mode="l">Výměra [m²]</xsl:template>
  <xsl:template match="par.par_type" mode="l">Typ parcely</xsl:template>
  <xsl:template match="par.druh_cislovani" mode="l">Druh číslování</xsl:template>
  <xsl:template match="drupoz.nazev" mode="l">Druh pozemku</xsl:template>
  <xsl:template match="par.bud_id" mode="l">ID budovy na parcele</xsl:template>
  <xsl:template match="par.cislo_tel" mode="l">Číslo listu vlastnictví</xsl:template>
  <xsl:template match="InformaceOBudove" mode="l">Budova</xsl:template>
  <xsl:template match="bud.cislo" mode="l">Číslo budovy</xsl:template>
  <xsl:template match="bud.id" mode="l">ID budovy</xsl:template>
  <xsl:template match="bud.tel_id" mode="l">ID listu vlastnictví</xsl:template>
  <xsl:template match="bud.na_parcele" mode="l">Na parcele</xsl:template>
  <xsl:template match="typbud.nazev" mode="l">Typ budovy</xsl:template>
  <xsl:template match="zpvybu.nazev" mode="l">Způsob využití</xsl:template>
  <xsl:template match="InformaceOJednotce" mode="l">Jednotka</xsl:template>
  <xsl:template match="jed.cislo_jednotky" mode="l">Číslo jednotky</xsl:template>
  <xsl:template match="zpvyje.nazev" mode="l">Způsob využití</xsl:template>
  <xsl:template match="jed.podil" mode="l">Podíl na společných částech</xsl:template>
  <xsl:template match="CastB1Nadpis" mode="l">B1 – Jiná práva</xsl:template>
  <xsl:template match="CastCNadpis" mode="l">C – Omezení vlastnického práva</xsl:template>
  <xsl:template match="InformaceOOmezeniVlastnickehoPrava" mode="l">Jiný právní vztah</xsl:template>
  <xsl:template match="jpv.id" mode="l">ID vztahu</xsl:template>
  <xsl:template match="jpv.tel_id" mode="l">ID listu vlastnictví</xsl:template>
  <xsl:template match="jpv.typ_vztahu" mode="l">Typ vztahu</xsl:template>
  <xsl:template match="CastDNadpis" mode="l">D – Jiné zápisy</xsl:template>
  <xsl:template match="CastENadpis" mode="l">E – Nabývací tituly a jiné podklady zápisu</xsl:template>
  <xsl:template match="CastFNadpis" mode="l">F – Vztah BPEJ k parcelám</xsl:template>
  <xsl:template match="InformaceOBPEJ" mode="l">BPEJ</xsl:template>
  <xsl:template match="bdp.bpej_kod" mode="l">Kód BPEJ</xsl:template>
  <xsl:template match="bdp.par_id" mode="l">ID parcely</xsl:template>
  <xsl:template match="par.cislo_parcely" mode="l">Parcelní číslo</xsl:template>
  <xsl:template match="bdp.vymera" mode="l">Výměra [m²]</xsl:template>
</xsl:stylesheet>
