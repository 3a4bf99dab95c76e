<?xml version="1.0" encoding="utf-8"?>
<!-- ISKN View: budovu (XML okna identifikace, kořen NewDataSet) jako stránka HTML. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8"/>
  <xsl:template match="/NewDataSet">
    <html>
      <head>
        <title>Informace o budově</title>
        <style>body{font-family:sans-serif} th{text-align:left;padding-right:1em} table{margin-bottom:1em}</style>
      </head>
      <body>
        <h1>Informace o budově: <xsl:value-of select="InformaceOBudove/bud.cislo"/></h1>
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
  <xsl:template match="CastBNadpis" mode="l">B – Nemovitosti</xsl:template>
  <xsl:template match="InformaceOBudove" mode="l">Budova</xsl:template>
  <xsl:template match="bud.cislo" mode="l">Číslo budovy</xsl:template>
  <xsl:template match="bud.id" mode="l">ID budovy</xsl:template>
  <xsl:template match="bud.tel_id" mode="l">ID listu vlastnictví</xsl:template>
  <xsl:template match="par.id" mode="l">ID parcely</xsl:template>
  <xsl:template match="bud.na_parcele" mode="l">Na parcele</xsl:template>
  <xsl:template match="typbud.nazev" mode="l">Typ budovy</xsl:template>
  <xsl:template match="zpvybu.nazev" mode="l">Způsob využití</xsl:template>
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
</xsl:stylesheet>
