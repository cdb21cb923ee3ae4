<!-- Agenda cloud, web API, EliminaNotaDelGiorno: the outcome of the DELETE (status code and description) to ESITO. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO">
      <ESITO codice="{StatusCode}" descrizione="{StatusDescription}" errore="{ErrorMessage}" />
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
